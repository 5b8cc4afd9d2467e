namespace GartaVel.Core.Models.Authentication
{
    //Model for google token oauth token
    public class GoogleOAuthToken
    {
		//Token type
		public string TokenType { get; set; }
		//Access token
		public string AccessToken { get; set; }
	}
}
