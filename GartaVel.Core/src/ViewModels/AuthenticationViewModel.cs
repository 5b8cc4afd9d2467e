/*
 * Drives the sign-in screen: the constructor subscribes to the authenticator service's success and
 * cancel events. Success raises SuccessGoogleRegistration and then navigates to the watchlists,
 * and cancel clears IsBusy. The view gets its OAuth2Authenticator through GoogleAuthenticator,
 * while SkipAuthenticationCommand goes to the watchlists without signing in. The subscriptions are
 * removed in ViewDestroy only when the view is finishing, so the service keeps a reference to this
 * view model until then.
 */
namespace GartaVel.Core.ViewModels
{
    using System;
    using System.Threading.Tasks;
    using GartaVel.Core.Helpers.Interfaces;
    using GartaVel.Core.Services.Authentication.Interfaces;
    using GartaVel.Core.ViewModels.Base;
    using MvvmCross.Commands;
    using MvvmCross.ViewModels;
    using Xamarin.Auth;

    public class AuthenticationViewModel : BaseViewModel
    {
        private readonly IGoogleAuthenticatorService _googleAuthenticatorService;
        private readonly IDeviceHelper _deviceHelper;
        private IMvxAsyncCommand _skipAuthenticationcommand;

        public event Action SuccessGoogleRegistration;

        public AuthenticationViewModel(
            IGoogleAuthenticatorService googleAuthenticatorService,
            IDeviceHelper deviceHelper)
        {
            _googleAuthenticatorService = googleAuthenticatorService;
            _deviceHelper = deviceHelper;

            // Subscribed at construction, so each instance listens from creation; ViewDestroy is
            // the only place that unsubscribes.
            _googleAuthenticatorService.OnSuccessLoggedInHandler += OnSuccesLoggedIn;
            _googleAuthenticatorService.OnCancelLoggedInHandler += OnCancelLoggedIn;
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(viewFinishing);

            // A view recreated without finishing, e.g. on rotation, keeps this view model and its
            // handlers.
            if (!viewFinishing)
            {
                return;
            }

            _googleAuthenticatorService.OnSuccessLoggedInHandler -= OnSuccesLoggedIn;
            _googleAuthenticatorService.OnCancelLoggedInHandler -= OnCancelLoggedIn;
        }

        /// <summary>
        /// Created on first read and then reused; the third argument disallows concurrent
        /// execution, so the command cannot run again until the current navigation finishes.
        /// </summary>
        public IMvxAsyncCommand SkipAuthenticationCommand => _skipAuthenticationcommand
             ?? (_skipAuthenticationcommand = new MvxAsyncCommand(OnSkipAuthentication, null, false));

        private void OnCancelLoggedIn(object sender, EventArgs e)
        {
            IsBusy = false;
        }

        /// <summary>
        /// The handler is async void because it is an event handler; the registration event fires
        /// before navigation starts.
        /// </summary>
        private async void OnSuccesLoggedIn(object sender, EventArgs e)
        {
            SuccessGoogleRegistration?.Invoke();
            await _navigationService.Navigate<WatchlistsViewModel>();
        }

        private async Task OnSkipAuthentication()
        {
            _deviceHelper.GetDeviceId();
            await _navigationService.Navigate<WatchlistsViewModel>();
        }

        public OAuth2Authenticator GoogleAuthenticator(string clientId, string redirectUri)
        {
            return _googleAuthenticatorService.GetAuthenticator(clientId, redirectUri);
        }
    }
}
