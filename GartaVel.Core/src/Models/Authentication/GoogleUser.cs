/*
 * Holds a Google user profile read from JSON, with each property mapped by Newtonsoft.Json to a
 * snake_case key such as given_name.
 */
using Newtonsoft.Json;

namespace GartaVel.Core.Models.Authentication
{
    public partial class GoogleUser
    {
        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("given_name")]
        public string GivenName { get; set; }

        [JsonProperty("family_name")]
        public string FamilyName { get; set; }

        [JsonProperty("picture")]
        public string PictureUrl { get; set; }
    }
}
