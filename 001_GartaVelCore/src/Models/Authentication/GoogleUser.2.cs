using Newtonsoft.Json;

namespace GartaVel.Core.Models.Authentication
{ 
	//Model for google user
	public class GoogleUser
    {
		//Id
		[JsonProperty("id")]
		public string Id { get; set; }

		//Email
		[JsonProperty("email")]
		public string Email { get; set; }

		//Verified Email
		[JsonProperty("verified_email")]
		public bool VerifiedEmail { get; set; }

		//Profile Image
		[JsonProperty("picture")]
		public string Picture { get; set; }
	}
}
