/*
 * A rating dialog that saves the chosen rating through the provider and then opens the store link
 * in the system browser. On iOS the dialog stays open, and _isNavigatedToBrowser makes the next
 * ViewAppeared close it when the user returns. On other platforms it is dismissed right after the
 * browser opens. Cancel dismisses at once. Every dismissal closes the view model and then
 * publishes BlurDialogCloseMessage.
 */
using GartaVel.Core.Enums;
using GartaVel.Core.Extensions;
using GartaVel.Core.Helpers.Interfaces;
using GartaVel.Core.Interfaces;
using GartaVel.Core.Messages;
using GartaVel.Core.Models.Requests;
using GartaVel.Core.Providers.Interfaces;
using GartaVel.Core.ValidationAttributes;
using GartaVel.Core.ViewModels.Base;
using MvvmCross.Commands;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace GartaVel.Core.ViewModels.Dialogs
{
    public class RateTheAppDialogViewModel : BaseDialogViewModel
    {
        #region Private fields
        private readonly IPlatformService _platformService;
        private readonly IAppRatingProvider _appRatingProvider;
        private readonly IUserHelper _userHelper;
        /// <summary>
        /// Set after the store link opens, and read and cleared in ViewAppeared, so the return from
        /// the browser is handled only once.
        /// </summary>
        private bool _isNavigatedToBrowser;

        #endregion

        #region Ctor
        public RateTheAppDialogViewModel(IPlatformService platformService,
            IAppRatingProvider appRatingProvider,
            IUserHelper userHelper)
        {
            _platformService = platformService;
            _appRatingProvider = appRatingProvider;
            _userHelper = userHelper;
            _isNavigatedToBrowser = false;
        }
        #endregion

        #region Properties
        private AppRatingEnum _selectedRating;

        [RequiredAppRating]
        public AppRatingEnum SelectedRating
        {
            get => _selectedRating;
            set => SetProperty(ref _selectedRating, value);
        }
        #endregion

        #region Commands

        public IMvxCommand<string> _selectAppRatingCommand;

        public IMvxCommand<string> SelectAppRatingCommand
        {
            get => _selectAppRatingCommand ?? new MvxAsyncCommand<string>(OnSelectAppRating);
        }

        private IMvxAsyncCommand _cancelCommand;

        public IMvxAsyncCommand CancelCommand
        {
            // Created on the first read and reused afterwards.
            get { return _cancelCommand = _cancelCommand ?? new MvxAsyncCommand(OnCancel); }
        }
        #endregion

        #region Methods

        public override async void ViewAppeared()
        {
            base.ViewAppeared();

            // Ordinary appearances, before any store visit, leave the dialog alone.
            if (!_isNavigatedToBrowser)
            {
                return;
            }

            // On Android the dialog was already dismissed in OnSelectAppRating, so only the flag
            // is reset.
            if (_platformService.CurrentPlatform == PlatformType.Android)
            {
                _isNavigatedToBrowser = false;
                return;
            }

            // On iOS the dialog was left open when the browser launched, so it is closed here once
            // the user comes back.
            await CloseAfterGetBack();

            _isNavigatedToBrowser = false;
        }

        private async Task OnSelectAppRating(string param)
        {
            SelectedRating = param.ToEnum<AppRatingEnum>();

            var request = new RequestRateTheAppModel
            {
                UserId = _userHelper.UserId,
                AppRating = SelectedRating
            };

            // The result is not checked, so the store link opens even if saving the rating failed
            // or the device was offline.
            await Execute(() => _appRatingProvider.RateTheApp(request));

            await Browser.OpenAsync(_platformService.AppLinkInStore, BrowserLaunchMode.SystemPreferred);

            _isNavigatedToBrowser = true;

            // iOS keeps the dialog open for ViewAppeared to close later; other platforms dismiss
            // it now.
            if (_platformService.CurrentPlatform == PlatformType.iOS)
                return;

            await DismissDialog();
        }

        private async Task CloseAfterGetBack()
        {
            await DismissDialog();
        }

        private async Task OnCancel()
        {
            await DismissDialog();
        }

        private async Task DismissDialog()
        {
            await _navigationService.Close(this);

            _messenger.Publish(new BlurDialogCloseMessage(this));
        }
        #endregion
    }
}
