using Newtonsoft.Json;

namespace GartaVel.Core.Models.Authentication
{ 
	//Model for google user
	public partial class GoogleUser
    {
		//Id
		[JsonProperty("id")]
		public string Id { get; set; }

		//Verified Email
		[JsonProperty("verified_email")]
		public bool VerifiedEmail { get; set; }
	}
}
