/*
 * Asks a yes/no question with fixed texts and routes the answer to another dialog. Yes closes this
 * dialog and opens the rating dialog, while No closes it and opens the feedback dialog. Both
 * commands are created on first read and reused afterwards.
 */
using System;
using System.Threading.Tasks;
using GartaVel.Core.ViewModels.Base;
using MvvmCross.Commands;

namespace GartaVel.Core.ViewModels.Dialogs
{
    public class EnjoyingDialogViewModel : BaseDialogViewModel
    {
     
        private IMvxAsyncCommand _okCommand;
        private IMvxAsyncCommand _cancelCommand;

        public IMvxAsyncCommand OkCommand => _okCommand = _okCommand ?? new MvxAsyncCommand(OnGoToRatingOnGooglePlayDialog);
        public IMvxAsyncCommand CancelCommand => _cancelCommand = _cancelCommand ?? new MvxAsyncCommand(OnCancel);

        public string DescriptionDialog => "Enjoying GartaVel?";
        public string OkText => "Yes";
        public string CancelText => "Not really";

        /// <summary>
        /// Closing before navigating means the next dialog replaces this one instead of stacking on
        /// it.
        /// </summary>
        private async Task OnGoToRatingOnGooglePlayDialog()
        {
            await _navigationService.Close(this);
            await _navigationService.Navigate<RatingOnGooglePlayDialogViewModel>();
        }

        private async Task OnCancel()
        {
            await _navigationService.Close(this);
            await _navigationService.Navigate<FeedBackDialogViewModel>();
        }
    }
}
