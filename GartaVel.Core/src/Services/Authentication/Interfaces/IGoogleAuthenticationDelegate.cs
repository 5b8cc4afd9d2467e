/*
 * Declares callbacks for the three Google sign-in outcomes: completed, failed and canceled.
 */
namespace GartaVel.Core.Services.Authentication.Interfaces
{
    public interface IGoogleAuthenticationDelegate
    {
        void OnAuthenticationCompleted();

        void OnAuthenticationFailed();

        void OnAuthenticationCanceled();
    }
}
