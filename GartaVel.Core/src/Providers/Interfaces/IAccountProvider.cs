/*
 * Declares account calls: log in with a request model to get a user response, and reset a user's
 * state, which returns a base response model.
 */
using System.Threading.Tasks;
using GartaVel.Core.Models.Base;
using GartaVel.Core.Models.Requests;
using GartaVel.Core.Models.Responses;

namespace GartaVel.Core.Providers.Interfaces
{
    public interface IAccountProvider
    {
        Task<ResponceUserModel> Login(RequestLoginModel login);

        Task<BaseResponceModel> ResetUserState(ResetUserStateModel userModel);
    }
}
