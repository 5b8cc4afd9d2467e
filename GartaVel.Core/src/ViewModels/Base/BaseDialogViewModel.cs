/*
 * Base for dialogs whose Back command closes the dialog and then publishes BlurDialogCloseMessage
 * so listeners can clear the blur behind it; the generic variant adds the parameterized Prepare
 * used when navigating with a parameter.
 */
using GartaVel.Core.Messages;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace GartaVel.Core.ViewModels.Base
{
    public class BaseDialogViewModel : BaseViewModel
    {
        #region Commands

        /// <summary>
        /// Overrides the async base command; a new command is built on each read.
        /// </summary>
        public override IMvxCommand BackCommand => new MvxCommand(OnBack);

        #endregion

        private void OnBack()
        {
            _navigationService.Close(this);

            _messenger.Publish(new BlurDialogCloseMessage(this));
        }
    }
    public abstract class BaseDialogViewModel<TParameter> : BaseDialogViewModel, IMvxViewModel<TParameter>
    {
        public abstract void Prepare(TParameter parameter);
    }
}
