// Stand-in for Xamarin.Auth, a sign-in service that is not rebuilt here: the authenticator keeps
// its settings; a redirect carries no token, so the sign-in completes as not authenticated.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Auth
{
    public class Account
    {
    }

    public class AuthenticatorCompletedEventArgs : EventArgs
    {
        public AuthenticatorCompletedEventArgs(Account account) => Account = account;

        public bool IsAuthenticated => Account != null;
        public Account Account { get; }
    }

    public abstract class Authenticator
    {
        public bool AllowCancel { get; set; }
        public event EventHandler<AuthenticatorCompletedEventArgs> Completed;

        /// <summary>
        /// The address of the sign-in page the platform's UI opens.
        /// </summary>
        public abstract Uri GetInitialUrl();

        protected void OnCompleted(Account account) => Completed?.Invoke(this, new AuthenticatorCompletedEventArgs(account));
    }

    public class OAuth2Authenticator : Authenticator
    {
        private readonly string _clientId;
        private readonly string _scope;
        private readonly Uri _authorizeUrl;
        private readonly Uri _redirectUrl;

        public OAuth2Authenticator(string clientId, string clientSecret, string scope, Uri authorizeUrl, Uri redirectUrl, Uri accessTokenUrl, object getUsernameAsync, bool isUsingNativeUI)
        {
            _clientId = clientId;
            _scope = scope;
            _authorizeUrl = authorizeUrl;
            _redirectUrl = redirectUrl;
        }

        public override Uri GetInitialUrl() =>
            new Uri($"{_authorizeUrl}?client_id={Uri.EscapeDataString(_clientId)}&redirect_uri={Uri.EscapeDataString(_redirectUrl.ToString())}&response_type=code&scope={Uri.EscapeDataString(_scope)}");

        /// <summary>
        /// Ignores the address and completes at once with no account, unlike the library, which
        /// reads the redirect for a code or token.
        /// </summary>
        public void OnPageLoading(Uri url) => OnCompleted(null);
    }

    public class Response
    {
        public string GetResponseText() => string.Empty;
    }

    public class OAuth2Request
    {
        public OAuth2Request(string method, Uri url, IDictionary<string, string> parameters, Account account) { }

        /// <summary>
        /// Sends nothing and gives a null response, unlike the library.
        /// </summary>
        public Task<Response> GetResponseAsync() => Task.FromResult<Response>(null);
    }
}
