/*
 * Request model carrying only a registration id string.
 */
namespace GartaVel.Core.Models.Requests
{
    public class ResetUserStateModel
    {
        public string RegistrationId { get; set; }
    }
}
