/*
 * Builds a Xamarin.Auth OAuth2 authenticator from a client id and redirect URI, and raises events
 * on successful and canceled login.
 */
using System;
using Xamarin.Auth;

namespace GartaVel.Core.Services.Authentication.Interfaces
{
    public interface IGoogleAuthenticatorService
    {
        event EventHandler OnSuccessLoggedInHandler;
        event EventHandler OnCancelLoggedInHandler;

        OAuth2Authenticator GetAuthenticator(string clientId, string redirectUri);
    }
}
