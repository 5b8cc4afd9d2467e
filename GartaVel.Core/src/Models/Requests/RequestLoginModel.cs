/*
 * Plain data model for a login request: credentials, player and registration identifiers, and the
 * registration type enum.
 */
using GartaVel.Core.Enums;

namespace GartaVel.Core.Models.Requests
{
    //Request model for user login
    public class RequestLoginModel
    {
        public string UserName { get; set; }

        public string Password { get; set; }

        public string PlayerId { get; set; }

        public string RegistrationId { get; set; }

        public RegistrationType RegistrationType { get; set; }
    }
}
