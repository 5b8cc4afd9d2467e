using GartaVel.Core.Models.Authentication;
using GartaVel.Core.Services.Authentication.Interfaces;
using Newtonsoft.Json;
using System;
using Xamarin.Auth;

namespace GartaVel.Core.Services.Authentication
{
    /// <summary>
    /// Runs Google OAuth2 sign-in through Xamarin.Auth and reports the outcome through success or
    /// cancel events. GetAuthenticator builds a new authenticator and stores it in a static field,
    /// so the static OnPageLoading can pass redirected page URIs to it. On an authenticated
    /// completion, the profile is fetched from Google's userinfo endpoint and parsed. Success is
    /// raised only after a non-null response, and an exception or an unauthenticated result raises
    /// cancel.
    /// </summary>
    public class GoogleAuthenticatorService : IGoogleAuthenticatorService
    {
        public GoogleAuthenticatorService()
        {

        }

        public event EventHandler OnSuccessLoggedInHandler;
        public event EventHandler OnCancelLoggedInHandler;

        /// <summary>
        /// Static, so every instance and OnPageLoading share one authenticator, and each
        /// GetAuthenticator call replaces it.
        /// </summary>
        static OAuth2Authenticator _auth;

        private OAuth2Authenticator InitializeAuthClient(string clientId, string redirectUri)
        {
            // Uses an empty client secret and the "email" scope, with no username getter and the
            // native UI flag on.
            _auth = new OAuth2Authenticator(clientId, string.Empty,
                                      "email",
                                      new Uri("https://accounts.google.com/o/oauth2/v2/auth"),
                                      new Uri(redirectUri),
                                      new Uri("https://www.googleapis.com/oauth2/v4/token"),
                                      null, true);

           
            _auth.AllowCancel = true;
            // Each new authenticator gets its own subscription, so completion of that
            // authenticator reaches this service.
            _auth.Completed += OnAuthenticationCompleted;
            return _auth;
        }

        public OAuth2Authenticator GetAuthenticator(string clientId, string redirectUri)
        {
            return InitializeAuthClient(clientId, redirectUri);
        }

        public static void OnPageLoading(Uri uri) {
            // Does nothing before the first GetAuthenticator call.
            _auth?.OnPageLoading(uri);
        }

        /// <summary>
        /// async void: an exception thrown while fetching the profile is not returned to any
        /// caller, so it is caught here and raises the cancel event.
        /// </summary>
        async void OnAuthenticationCompleted(object sender, AuthenticatorCompletedEventArgs e)
        {
            if (e.IsAuthenticated)
            {
                try
                {
                    var request = new OAuth2Request("GET", new Uri("https://www.googleapis.com/oauth2/v2/userinfo"), null, e.Account);
                    var response = await request.GetResponseAsync();
                    // A null response raises neither event.
                    if (response != null)
                    {
                        string userJson = response.GetResponseText();
                        GoogleUser googleUser = JsonConvert.DeserializeObject<GoogleUser>(userJson);

                        // Both events are raised with null sender and null arguments.
                        OnSuccessLoggedInHandler?.Invoke(null, null);
                    }
                }
                catch (Exception)
                {
                    OnCancelLoggedInHandler?.Invoke(null, null);
                }
            }
            else
            {
                OnCancelLoggedInHandler?.Invoke(null, null);
            }
        }
    }
}
