/*
 * Drives a yes/no prompt asking for feedback. Accepting closes it and opens the rating dialog.
 * Declining closes it and publishes a BlurDialogCloseMessage carrying this view model.
 */
using System.Threading.Tasks;
using MvvmCross.Commands;
using GartaVel.Core.Messages;
using GartaVel.Core.ViewModels.Base;

namespace GartaVel.Core.ViewModels.Dialogs
{
	public class FeedBackDialogViewModel : BaseDialogViewModel
	{
		private IMvxAsyncCommand _okCommand;
		public IMvxAsyncCommand OkCommand
		{
			get
			{
				// Built on the first get and reused afterwards, so bindings always see the same
				// command.
				_okCommand = _okCommand ?? new MvxAsyncCommand(OnGoToRateOverAllQualityAppDialog);
				return _okCommand;
			}
		}

		private IMvxAsyncCommand _cancelCommand;
		public IMvxAsyncCommand CancelCommand
		{
			get
			{
				_cancelCommand = _cancelCommand ?? new MvxAsyncCommand(OnCancel);
				return _cancelCommand;
			}
		}

		public string DescriptionDialog => "Do you want to leave a feedback?";

		public string OkText => "Ok, sure";
		public string CancelText => "No, thank you";

		private async Task OnGoToRateOverAllQualityAppDialog()
		{
			// Closing first takes this prompt away before the rating dialog is navigated to.
			await _navigationService.Close(this);
			await _navigationService.Navigate<RateOverAllQualityAppDialogViewModel>();
		}

		private async Task OnCancel()
		{
			await _navigationService.Close(this);
			// Published only on the cancel path, after the close has completed.
			_messenger.Publish(new BlurDialogCloseMessage(this));
		}
	}
}
