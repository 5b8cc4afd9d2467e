/*
 * Click listener that runs an optional action and then executes a command with a null parameter;
 * either one is skipped if null.
 */
using System.Windows.Input;
using Android.Views;
using Java.Lang;
using Object = Java.Lang.Object;

namespace GartaVel.Droid.Helpers
{
	public class OnClickListenerHelper : Object, View.IOnClickListener
	{
		private readonly ICommand _command;
        private readonly System.Action _actionBeforeExecuteCommand;

		public OnClickListenerHelper(ICommand command, System.Action actionBeforeExecuteCommand = null)
		{
			_command = command;
            _actionBeforeExecuteCommand = actionBeforeExecuteCommand;
		}

		public void OnClick(View v)
		{
            // The action runs first, so its effects are already in place when the command
            // executes.
            _actionBeforeExecuteCommand?.Invoke();
            _command?.Execute(null);
		}
	}
}
