/*
 * Welcome screen and first tutorial step. When the view appears, it asks the account provider to
 * reset the user state for this device, retrying once if the request was cancelled. It also offers
 * commands to start the watchlist tutorial and to open the terms and privacy pages in the system
 * browser. Starting the tutorial navigates with no parameter, so the following steps run with the
 * default TutorialType.
 */
using System;
using System.Threading.Tasks;
using GartaVel.Core.Configurations;
using GartaVel.Core.Helpers.Interfaces;
using GartaVel.Core.Interfaces;
using GartaVel.Core.Models;
using GartaVel.Core.Models.Requests;
using GartaVel.Core.Providers.Interfaces;
using MvvmCross.Commands;
using Xamarin.Essentials;

namespace GartaVel.Core.ViewModels.Tutorial
{
    public class TutorialWelcomeViewModel : TutorialBaseViewModel
    {
        private readonly IDeviceHelper _deviceHelper;
        private readonly IAccountProvider _accountProvider;

        public TutorialWelcomeViewModel(IPlatformService platformService, 
            IDeviceHelper deviceHelper,
            IAccountProvider accountProvider) : base(platformService)
        {
            _deviceHelper = deviceHelper;
            _accountProvider = accountProvider;
        }

        private IMvxAsyncCommand _goToWatchListTraining1Command;
        public IMvxAsyncCommand GoToWatchListTraining1Command => _goToWatchListTraining1Command = _goToWatchListTraining1Command ?? new MvxAsyncCommand(OnGoToWatchListTraining1);

        private IMvxAsyncCommand _goToTermsAndConditionsWebViewCommand;
        public IMvxAsyncCommand GoToTermsAndConditionsWebViewCommand => _goToTermsAndConditionsWebViewCommand = _goToTermsAndConditionsWebViewCommand ?? new MvxAsyncCommand(OnGoToTermsAndConditionsWebView);

        private IMvxAsyncCommand _goToPrivacyPolicyWebViewCommand;
        public IMvxAsyncCommand GoToPrivacyPolicyWebViewCommand => _goToPrivacyPolicyWebViewCommand = _goToPrivacyPolicyWebViewCommand ?? new MvxAsyncCommand(OnGoToPrivacyPolicyWebView);

        private async Task OnGoToWatchListTraining1()
        {
            await _navigationService.Navigate<TutorialWatchListTraining1ViewModel>();
        }

        /// <summary>
        /// Runs every time the view appears, not only the first time, so the reset request is sent
        /// again whenever the user comes back to this screen.
        /// </summary>
        public override async void ViewAppeared()
        {
            base.ViewAppeared();

            // The device ID from the device helper tells the provider whose state to reset.
            var request = new ResetUserStateModel { RegistrationId = _deviceHelper.GetDeviceId() };
            var responce = await Execute(() => _accountProvider.ResetUserState(request));

            // Only a cancelled request is retried, and only once. The retry's result is not
            // checked, and other errors pass without notice.
            if (responce.HasErrors && responce.Exception is TaskCanceledException)
            {
                await Execute(() => _accountProvider.ResetUserState(request));
            }
        }

        private async Task OnGoToTermsAndConditionsWebView()
        {
            // SystemPreferred lets the platform open the page in its preferred in-app browser view
            // rather than a separate browser app.
            await Browser.OpenAsync(Constants.TermsAndConditionsUrl, BrowserLaunchMode.SystemPreferred);
        }

        private async Task OnGoToPrivacyPolicyWebView()
        {
            await Browser.OpenAsync(Constants.PrivacyPolicyUrl, BrowserLaunchMode.SystemPreferred);
        }
    }
}
