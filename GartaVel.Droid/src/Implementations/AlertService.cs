/*
 * Android dialog and toast service that uses a static activity set by Init, which must run before
 * any dialog or toast is shown. The create and edit watchlist dialogs share one layout inflated by
 * BuildAlert. They store their callbacks and the original title in fields that the positive
 * button's click handler reads later. That handler is this object itself, so the dialog stays open
 * until validation passes or HideWatchlistAlert cancels it. The plain message and confirmation
 * dialogs send both button presses and back-cancels to their callbacks.
 */
using System;
using System.Text.RegularExpressions;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Java.Lang;
using GartaVel.Core.Interfaces;
using Plugin.SecureStorage;
using Object = Java.Lang.Object;

namespace GartaVel.Droid.Implementations
{
    public class AlertService : Object, IAlertService, View.IOnClickListener
    {
		/// <summary>
		/// Static, so one activity serves all instances, and each Init call replaces it.
		/// </summary>
		private static Activity _activity;
        private AlertDialog _alertDialog;
        private EditText _txtNewWatchlistsName;
		private TextView _alertTitle;
		private Action<string> _createAction;
		private Action<string> _updateAction;
		private Action _cancelAction;
        private string _titleWatchlist;

		public static void Init(Activity activity)
	    {
		    _activity = activity;
	    }

        public void ShowEditWatchlistAlert(string titleWatchlist, Action<string> updateAction, Action cancelAction = null)
        {
            _updateAction = updateAction;
            _cancelAction = cancelAction;
            // Keeping the original title lets a save with an unchanged name close the dialog
            // without calling the update action.
            _titleWatchlist = titleWatchlist;

            BuildAlert("Edit watchlist", titleWatchlist, cancelAction);
        }

        public void ShowCreateWatchlistAlert(Action<string> createAction, Action cancelAction = null)
        {
            _createAction = createAction;
            _cancelAction = cancelAction;
            // A null title marks create mode for CreateOrUpdateWatchlistAction.
            _titleWatchlist = null;

            BuildAlert("Create Watchlist", null, cancelAction);
        }

        public void ShowAlert(string message, Action<object> okHandler = null, string title = null, string textOk = "Ok")
        {
            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(_activity);

            alert.SetTitle(title);
            alert.SetMessage(message);
            alert.SetPositiveButton(textOk, (senderAlert, args) => okHandler?.Invoke(null));

            Dialog dialog = alert.Create();
            // Cancelling with back or an outside touch also calls okHandler, so the caller gets
            // the same callback either way.
            dialog.CancelEvent += (o, e) => okHandler?.Invoke(null);
            dialog.Show();
        }

        public void ShowToast(string message)
        {
            // Toasts are suppressed whenever the secure-storage key IsAndroidBackgroundMode
            // exists, whatever its value.
            if (CrossSecureStorage.Current.HasKey("IsAndroidBackgroundMode"))
            {
                return;
            }

			Toast.MakeText(_activity, message, ToastLength.Short).Show();
        }

        public void OnClick(View v)
        {
            CreateOrUpdateWatchlistAction();
        }

        public void HideWatchlistAlert()
        {
            // Returns without action if called before any watchlist dialog has been built.
            if (_alertDialog == null || _txtNewWatchlistsName == null)
            {
                return;
            }

            _alertDialog.Cancel();

            HideKeyboard();
        }

        public void ConfirmAlert(string title, string message, string titleOk = "OK", string titleCancel = "CANCEL", Action delteAction = null,
        Action cancelAction = null)
        {
	        Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(_activity);

	        alert.SetTitle(title);
	        alert.SetMessage(message);
	        alert.SetPositiveButton(titleOk, (senderAlert, args) => delteAction?.Invoke());
	        alert.SetNegativeButton(titleCancel, (senderAlert, args) => cancelAction?.Invoke());

	        Dialog dialog = alert.Create();
	        // Cancelling with back or an outside touch runs the cancel action, just as the
	        // negative button does.
	        dialog.CancelEvent += (o, e) => cancelAction?.Invoke();
	        dialog.Show();

        }

        private void BuildAlert(string alertTitle, string value = null, Action cancelAction = null)
        {
			Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(_activity);
	        LayoutInflater inflater = LayoutInflater.From(_activity);
	        View view = inflater.Inflate(Resource.Layout.new_watchlist_dialog, null);

	        _txtNewWatchlistsName = view.FindViewById<EditText>(Resource.Id.txt_edit_watchlist_name);
	        _txtNewWatchlistsName.Text = value;

	        alert.SetView(view);
	        alert.SetTitle(alertTitle);

	        // The empty handler only makes the button exist; its click listener is replaced below,
	        // so tapping it does not close the dialog.
	        alert.SetPositiveButton("OK", (senderAlert, args) => { });
	        alert.SetNegativeButton("CANCEL", (senderAlert, args) => CancelWatchlistAction());

	        _alertDialog = alert.Show();

	        // Runs on every dismissal, including the Cancel call from HideWatchlistAlert, so
	        // cancelAction also runs after a save with an unchanged name.
	        _alertDialog.DismissEvent += (s, e) => cancelAction?.Invoke();

	        Button button = _alertDialog.GetButton((int) Android.Content.DialogButtonType.Positive);
	        button.SetOnClickListener(this);
        }

        private void HideKeyboard()
        {
            InputMethodManager inputMethodManager = (InputMethodManager) _activity.GetSystemService(Context.InputMethodService);
            inputMethodManager.HideSoftInputFromWindow(_txtNewWatchlistsName.WindowToken, HideSoftInputFlags.None);
            _txtNewWatchlistsName.ClearFocus();
        }

        private void CancelWatchlistAction()
        {
            HideWatchlistAlert();
        }

        private void CreateOrUpdateWatchlistAction()
        {
	        HideKeyboard();

            string value = _txtNewWatchlistsName.Text;
            // Allows letters, digits, whitespace, colon and hyphen, so "Tech: Q1" passes and "A&B"
            // fails; an empty string also matches, and the blank check below catches it.
            var isAlphaNumberic = Regex.IsMatch(value, @"^[\sA-Za-z0-9:-]*$");

            // This check runs before validation, so saving an edit with an unchanged name only
            // closes the dialog.
            if (_titleWatchlist == value)
            {
                CancelWatchlistAction();
                return;
            }

            // Error alerts appear over the watchlist dialog, which stays open so the name can be
            // corrected.
            if (string.IsNullOrWhiteSpace(value))
            {
		        ShowAlert("Enter a name to continue");
            }
            else if (!isAlphaNumberic)
            {
	            ShowAlert("A name can only contain digits and/or alphabets");
            }
            else if(string.IsNullOrEmpty(_titleWatchlist))
            {
                _createAction?.Invoke(value);
            }
			else
			{
				_updateAction?.Invoke(value);
			}
        }
    }
}
