/*
 * Builds the app's side menu: a list of MenuItem entries, created on first read, each bound to one
 * of the commands declared here, plus fixed titles, icon names and two visibility flags for the
 * account controls. Each command is created on its first read and reused after that. Its handler
 * either navigates to another view model, opens an address through Xamarin.Essentials Browser, or
 * opens the platform share sheet. The IPlatformService passed to the constructor supplies the
 * store link for Rate Us, so a null service only fails when that command runs.
 */
using System.Threading.Tasks;
using GartaVel.Core.Configurations;
using GartaVel.Core.Enums;
using GartaVel.Core.Interfaces;
using GartaVel.Core.Models;
using GartaVel.Core.ViewModels;
using GartaVel.Core.ViewModels.Base;
using GartaVel.Core.ViewModels.Tutorial;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Xamarin.Essentials;

namespace GartaVel.Core.ViewModels
{
    public class MenuViewModel : BaseViewModel
    {
        private readonly IPlatformService _platformService;
        /// <summary>
        /// Backing fields for the command properties below; each stays null until its property is
        /// first read.
        /// </summary>
        private IMvxAsyncCommand _showWatchListCommand;
        private IMvxAsyncCommand _goToTermsAndConditionsWebViewCommand;
        private IMvxAsyncCommand _goToPrivacyPolicyWebViewCommand;
        private IMvxAsyncCommand _goToSubscriptionViewModelCommand;
        private IMvxAsyncCommand _goToRateUsViewModelCommand;
        private IMvxAsyncCommand _goToFeedBackViewModelCommand;
        private IMvxAsyncCommand _goToTutorialScreensCommand;
        private IMvxAsyncCommand _shareAppMessageCommand;
        /// <summary>
        /// Flags exposed for binding; changing them only through their properties keeps views
        /// notified.
        /// </summary>
        private bool _isSignUpButtonVisible;
        private bool _isSignOutandDeleteContainerVisible;
        private MvxObservableCollection<MenuItem> _menuItems;

        public MenuViewModel(IPlatformService platformService)
        {
            _platformService = platformService;
        }

        /// <summary>
        /// The assign-if-null pattern creates the MvxAsyncCommand on the first read and stores it,
        /// so MenuItems and any view binding get the same instance on every later read.
        /// </summary>
        public IMvxAsyncCommand ShowWatchListCommand => _showWatchListCommand = _showWatchListCommand ?? new MvxAsyncCommand(OnShowWatchList);
        public IMvxAsyncCommand GoToTermsAndConditionsWebViewCommand => _goToTermsAndConditionsWebViewCommand = _goToTermsAndConditionsWebViewCommand ?? new MvxAsyncCommand(OnGoToTermsAndConditionsWebView);
        public IMvxAsyncCommand GoToPrivacyPolicyWebViewCommand => _goToPrivacyPolicyWebViewCommand = _goToPrivacyPolicyWebViewCommand ?? new MvxAsyncCommand(OnGoToPrivacyPolicyWebView);
        public IMvxAsyncCommand GoToSubscriptionViewModelCommand => _goToSubscriptionViewModelCommand = _goToSubscriptionViewModelCommand ?? new MvxAsyncCommand(OnGoToSubscriptionViewModel);
        public IMvxAsyncCommand GoToRateUsViewModelCommand => _goToRateUsViewModelCommand = _goToRateUsViewModelCommand ?? new MvxAsyncCommand(OnGoToRateUsViewModel);
        public IMvxAsyncCommand GoToFeedBackViewModelCommand => _goToFeedBackViewModelCommand = _goToFeedBackViewModelCommand ?? new MvxAsyncCommand(OnGoToFeedBackViewModel);
        public IMvxAsyncCommand GoToTutorialScreensCommand => _goToTutorialScreensCommand = _goToTutorialScreensCommand ?? new MvxAsyncCommand(OnGoToTutorialScreens);
        public IMvxAsyncCommand ShareAppMessageCommand => _shareAppMessageCommand = _shareAppMessageCommand ?? new MvxAsyncCommand(OnShareAppMessage);

        /// <summary>
        /// SetProperty assigns and raises a change notification only when the new value differs
        /// from the stored one, so repeated identical sets do not refresh bound views.
        /// </summary>
        public bool IsSignUpButtonVisible
        {
            get => _isSignUpButtonVisible;
            set => SetProperty(ref _isSignUpButtonVisible, value);
        }

        /// <summary>
        /// Fixed text and icon resource names for the account controls; they are get-only, and no
        /// change notification is raised for them here.
        /// </summary>
        public string TitleSignUp => "Sign Up";

        public string IconSignUp => "icon_sign_up";

        public bool IsSignOutandDeleteContainerVisible
        {
            get => _isSignOutandDeleteContainerVisible;
            set => SetProperty(ref _isSignOutandDeleteContainerVisible, value);
        }

        public string TitleSignOut => "Sign Out";

        public string IconSignOut => "icon_sign_out";

        public string TitleDeleteAccount => "Delete account";

        public string IconDeleteAccount => "icon_delete_account";

        private async Task OnShowWatchList()
        {
            // Awaiting the navigation keeps the command's task running until the navigation call
            // completes.
            await _navigationService.Navigate<WatchlistsViewModel>();
        }

        private async Task OnGoToTermsAndConditionsWebView()
        {
            // Opens the address through Xamarin.Essentials Browser; no view model is navigated to.
            await Browser.OpenAsync(Constants.TermsAndConditionsUrl);

        }

        private async Task OnGoToPrivacyPolicyWebView()
        {
            await Browser.OpenAsync(Constants.PrivacyPolicyUrl);
        }

        private async Task OnGoToSubscriptionViewModel()
        {
            await _navigationService.Navigate<SubscriptionViewModel>();
        }

        private async Task OnGoToRateUsViewModel()
        {
            // The store address comes from IPlatformService, so each platform can supply its own
            // link.
            await Browser.OpenAsync(_platformService.AppLinkInStore);
        }

        private async Task OnGoToFeedBackViewModel()
        {
            await _navigationService.Navigate<FeedBackViewModel>();
        }

        private async Task OnGoToTutorialScreens()
        {
            // Navigates to the first tutorial screen, passing TutorialType.HelpMode as its typed
            // navigation parameter.
            await _navigationService.Navigate<TutorialWatchListTraining1ViewModel, TutorialType>(TutorialType.HelpMode);
        }

        private async Task OnShareAppMessage()
        {
            // Opens the operating system share sheet with fixed promotional text; the Share menu
            // entry is set not to close the menu when it runs.
            await Share.RequestAsync("GartaVel is a real-time alerting app that automatically notifies stock price targets set by you. Download it for free for iOS and Android at https://stock-alerts.example");
        }

        public MvxObservableCollection<MenuItem> MenuItems
        {
            // Built on first read, and list order is display order. Entries flagged IsSubCategory
            // sit after the header they belong under ("Legal and Privacy" or "Help"), and those
            // two headers carry no ClickCommand. "Share" is the only entry whose
            // IsNecessaryToCloseMenuOnExecute is false. Reading the command properties here also
            // creates those commands, so they are shared with any direct bindings.
            get => _menuItems = _menuItems ?? new MvxObservableCollection<MenuItem>
            {
                new MenuItem
                {
                    Title = "Home",
                    Icon = "icon_home",
                    ClickCommand = ShowWatchListCommand,
                    IsNecessaryToCloseMenuOnExecute = true
                },
                new MenuItem
                {
                    Title = "Your feedback",
                    Icon = "icon_feedback",
                    ClickCommand = GoToFeedBackViewModelCommand,
                    IsNecessaryToCloseMenuOnExecute = true
                },
                new MenuItem
                {
                    Title = "Rate Us",
                    Icon = "icon_rate_us",
                    ClickCommand = GoToRateUsViewModelCommand,
                    IsNecessaryToCloseMenuOnExecute = true
                },
                new MenuItem
                {
                    Title = "Share",
                    Icon = "icon_share",
                    ClickCommand = ShareAppMessageCommand,
                    IsNecessaryToCloseMenuOnExecute = false
                },
                new MenuItem
                {
                    Title = "Legal and Privacy",
                    Icon = "icon_legal_privacy",
                    IsNecessaryToCloseMenuOnExecute = true
                },
                new MenuItem
                {
                    Title = "Privacy Policy",
                    IsSubCategory = true,
                    Icon = "icon_legal_privacy_details",
                    ClickCommand = GoToPrivacyPolicyWebViewCommand,
                    IsNecessaryToCloseMenuOnExecute = true
                },
                new MenuItem
                {
                    Title = "Terms & Conditions",
                    IsSubCategory = true,
                    Icon = "icon_legal_privacy_details",
                    ClickCommand = GoToTermsAndConditionsWebViewCommand,
                    IsNecessaryToCloseMenuOnExecute = true
                },
                new MenuItem
                {
                    Title = "Help",
                    Icon = "icon_help_grey",
                    IsNecessaryToCloseMenuOnExecute = true
                },
                new MenuItem
                {
                    Title = "Show Tutorial",
                    IsSubCategory = true,
                    Icon = "icon_help_grey",
                    ClickCommand = GoToTutorialScreensCommand,
                    IsNecessaryToCloseMenuOnExecute = true
                }
            };
            // Replacing the list raises a change notification; assigning null makes the next read
            // rebuild the default nine entries.
            set => SetProperty(ref _menuItems, value);
        }
    }
}
