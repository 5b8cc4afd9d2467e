/*
 * A dialog that offers to open the store link. On iOS it stays open after the browser launches and
 * _isNavigatedToBrowser makes the next ViewAppeared close it. On other platforms it is dismissed
 * immediately. Cancel and every dismissal close the view model and publish BlurDialogCloseMessage.
 */
using GartaVel.Core.Enums;
using GartaVel.Core.Interfaces;
using GartaVel.Core.Messages;
using GartaVel.Core.ViewModels.Base;
using MvvmCross.Commands;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace GartaVel.Core.ViewModels.Dialogs
{
    public class RatingOnGooglePlayDialogViewModel : BaseDialogViewModel
    {
        #region Private fields

        private readonly IPlatformService _platformService;
        /// <summary>
        /// Set when the store link opens, and read and cleared in ViewAppeared so the return from
        /// the browser is handled once.
        /// </summary>
        private bool _isNavigatedToBrowser;

        #endregion

        #region Ctor
        public RatingOnGooglePlayDialogViewModel(IPlatformService platformService)
        {
            _platformService = platformService;
            _isNavigatedToBrowser = false;
        }
        #endregion

        #region Commands

        private IMvxAsyncCommand _okCommand;

        public IMvxAsyncCommand OkCommand
        {
            get { return _okCommand = _okCommand ?? new MvxAsyncCommand(OnGoToStore); }
        }

        private IMvxAsyncCommand _cancelCommand;

        public IMvxAsyncCommand CancelCommand
        {
            get { return _cancelCommand = _cancelCommand ?? new MvxAsyncCommand(OnCancel); }
        }
        #endregion


        #region Properties

        /// <summary>
        /// The store name comes from the platform service, so the same dialog text fits each
        /// platform.
        /// </summary>
        public string DescriptionDialog => $"How about rating us on {_platformService.StoreName}?";
        public string OkText => "Ok, sure";
        public string CancelText => "No, thank you";

        #endregion

        #region Methods

        public override async void ViewAppeared()
        {
            base.ViewAppeared();

            // Ordinary appearances, before any store visit, do nothing.
            if (!_isNavigatedToBrowser)
            {
                return;
            }

            // On Android the dialog was already dismissed in OnGoToStore, so only the flag is
            // reset.
            if (_platformService.CurrentPlatform == PlatformType.Android)
            {
                _isNavigatedToBrowser = false;
                return;
            }

            // On iOS the dialog is closed here after the user returns from the store.
            await CloseAfterGetBack();

            _isNavigatedToBrowser = false;
        }

        private async Task OnGoToStore()
        {
            await Browser.OpenAsync(_platformService.AppLinkInStore, BrowserLaunchMode.SystemPreferred);

            _isNavigatedToBrowser = true;

            // iOS leaves the dialog open for ViewAppeared to close later; other platforms dismiss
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
