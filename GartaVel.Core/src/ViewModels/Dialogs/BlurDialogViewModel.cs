/*
 * Hosts a dialog that, once it appears, subscribes to the close message and then opens the
 * rate-the-app dialog on top of itself. Any BlurDialogCloseMessage that arrives closes this view
 * model through the navigation service. ViewDestroy releases the subscription made in
 * ViewAppearing.
 */
using System;
using GartaVel.Core.Messages;
using GartaVel.Core.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;

namespace GartaVel.Core.ViewModels.Dialogs
{
    public class BlurDialogViewModel : BaseDialogViewModel
    {
        private MvxSubscriptionToken _mvxSubscriptionToken;

        public BlurDialogViewModel()
        {
        }

        public override async void ViewAppearing()
        {
            base.ViewAppearing();
            // The token is kept in a field because ViewDestroy later passes it to Unsubscribe.
            _mvxSubscriptionToken = _messenger.Subscribe<BlurDialogCloseMessage>(OnClose);

            // The subscription is made before this navigation, so a close message published while
            // the rating dialog is open is already caught.
            await _navigationService.Navigate<RateTheAppDialogViewModel>();
        }
        public override void ViewDisappearing()
        {
            base.ViewDisappearing();
        }

        public override void ViewDestroy(bool viewFinishing = true)
        {
            _messenger?.Unsubscribe<BlurDialogCloseMessage>(_mvxSubscriptionToken);
            base.ViewDestroy(viewFinishing);
        }

        /// <summary>
        /// The message contents are ignored, so any BlurDialogCloseMessage closes this dialog.
        /// </summary>
        private async void OnClose(BlurDialogCloseMessage obj)
        {
            await _navigationService.Close(this);
        }
    }
}
