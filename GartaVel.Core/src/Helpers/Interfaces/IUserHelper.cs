/*
 * Exposes the current user's id as a settable 64-bit number.
 */
namespace GartaVel.Core.Helpers.Interfaces
{
    public interface IUserHelper
    {
        long UserId { get; set; }
    }
}
