/*
 * Edits an alert's price and its "when" choice; the choice comes from a spinner bound to the view
 * model, and the price field is checked on every text change. AlertPriceTextChanged rewrites or
 * rejects input, and SetText writes text without re-entering that handler. _oldCharSequence
 * carries the last recorded text from one change to the next. The handler is hooked only between
 * OnStart and OnStop, and touches on the form or the spinner hide the soft keyboard.
 */
namespace GartaVel.Droid.Fragments
{
    using System;
    using System.Linq;
    using Android.App;
    using Android.Content;
    using Android.OS;
    using Android.Support.Constraints;
    using Android.Support.V7.Widget;
    using Android.Text;
    using Android.Views;
    using Android.Widget;
    using GartaVel.Core.ViewModels;
    using GartaVel.Core.ViewModels.Main;
    using GartaVel.Droid.Activities;
    using GartaVel.Droid.Adapters;
    using GartaVel.Droid.Fragments.Base;
    using GartaVel.Droid.Helpers;
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Platforms.Android.Presenters.Attributes;
    using Xamarin.Auth;

    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    public class EditAlertView : BaseFragment<EditAlertViewModel>, View.IOnTouchListener
    {
        #region Private Methods

        /// <summary>
        /// Returns false so the touch is not consumed and the view still handles it; for example,
        /// the spinner still opens after the keyboard hides.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            (this.ParentActivity as MainActivity).HideSoftKeyboard();
            return false;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // The adapter is created before SetBinding binds its items and selected item.
            InitAdapter();
            SetBinding();
        }

        public override void OnStop()
        {
            base.OnStop();
            _alertPrice.TextChanged -= AlertPriceTextChanged;
        }

        public override void OnStart()
        {
            base.OnStart();
            _alertPrice.TextChanged += AlertPriceTextChanged;
            // The loaded price was set while the handler was off, so the comparisons start from it.
            _oldCharSequence = _alertPrice.Text;
        }

        /// <summary>
        /// Read from DecimalSeparatorHelper on every use rather than stored.
        /// </summary>
        private char _defaultSeparator => DecimalSeparatorHelper.GetCurrentDecimalSeparator();

        /// <summary>
        /// Holds the last text seen by the handler, already in the current separator's form. The
        /// separator-deletion check and the rejection step compare against it.
        /// </summary>
        string _oldCharSequence = string.Empty;

        protected override void InitComponents(View view, Bundle savedInstanceState)
        {
            _alertPrice = view.FindViewById<EditText>(Resource.Id.edt_alert_price);
            _spinner = view.FindViewById<Spinner>(Resource.Id.spn_alert_when);
            _spinner.DropDownVerticalOffset = SizeHelper.DpToPx(SizeHelper.SpinnerOffsetY);
            _mainContainer = view.FindViewById<ConstraintLayout>(Resource.Id.container_edit_alert);
            _mainContainer.SetOnTouchListener(this);
            _spinner.SetOnTouchListener(this);
        }

        /// <summary>
        /// Keeps the price to up to 7 integer digits and up to 2 decimals, e.g. "1234567,89"; each
        /// rewrite returns early and the finally block still records the field's text.
        /// </summary>
        private void AlertPriceTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // An emptied field is written back as empty through SetText, and the finally block
                // then stores it as the old text.
                if (string.IsNullOrEmpty(e.Text.ToString()))
                {
                    SetText(string.Empty);
                    return;
                }

                // Accepts 1 to 7 digits, optionally followed by one separator and 0 to 2 digits.
                // For example, "12", "12," and "12,34" pass, while "12,345" and "12345678" fail.
                var regexp = "^((\\d{1,7})|(\\d{1,7}[.|,]{1}\\d{0,2})){1}$";

                // With a comma separator, a typed dot becomes a comma, e.g. "12.5" -> "12,5". Text
                // is assigned directly, so TextChanged fires again and the new text goes through
                // the checks below.
                if (_defaultSeparator == ',' && e.Text.ToString().Contains('.') == true)
                {
                    _alertPrice.Text = e.Text.ToString().Replace('.', ',');
                    _alertPrice.SetSelection(_alertPrice.Length());
                    return;
                }

                if (_defaultSeparator == '.' && e.Text.ToString().Contains(',') == true)
                {
                    // With a dot separator, a comma cuts the text from its last comma, e.g. "12,5"
                    // -> "12": LastIndexOf gives 2, the tail ",5" has 2 chars, and Remove(2, 2)
                    // drops them. This assignment also re-enters the handler.
                    _alertPrice.Text = e.Text.ToString().Remove(e.Text.ToString().LastIndexOf(','), e.Text.ToString().Substring(e.Text.ToString().LastIndexOf(',')).Count());                    
                    _alertPrice.SetSelection(_alertPrice.Length());
                    return;
                }

                // When the separator was deleted, the text reverts to the old value cut at its
                // separator, e.g. old "12.50" now "1250" -> "12", so the decimals do not join the
                // integer part. Typed text that replaces the separator stays.
                if (e.AfterCount == 0 && ((_oldCharSequence.Contains('.') == true && e.Text.ToString().Contains('.') == false && _defaultSeparator == '.') ||
                                (_oldCharSequence.Contains(',') == true && e.Text.ToString().Contains(',') == false && e.Text.ToString().Contains('.') == false && _defaultSeparator == ',')))
                {
                    SetText(_oldCharSequence.Remove(_oldCharSequence.LastIndexOf(_defaultSeparator), _oldCharSequence.Substring(_oldCharSequence.LastIndexOf(_defaultSeparator)).Count()));
                    _alertPrice.SetSelection(_alertPrice.Length());
                    return;                     
                }

                if (string.IsNullOrEmpty(e.Text.ToString()))
                {
                    return;
                }

                bool isMatched = System.Text.RegularExpressions.Regex.IsMatch(e.Text.ToString(), regexp);

                // Rejects the change by going back to the text before it, which also holds when the
                // change is the whole text set again above, and placing the cursor where it began.
                if (!isMatched)
                {
                    SetText(_oldCharSequence);
                    _alertPrice.SetSelection(e.Start);
                    return;
                }
            }
            finally
            {
                // With a comma separator, any dot is stored as a comma, so the old text matches
                // what the separator-deletion check looks for.
                if (_defaultSeparator == ',')
                {
                    _oldCharSequence = _alertPrice.Text.Replace('.', ',');
                }
                if (_defaultSeparator != ',')
                {
                    _oldCharSequence = _alertPrice.Text;
                }
            }
        }

        /// <summary>
        /// Detaches the handler around the write, so setting Text does not run the checks on the
        /// text being restored.
        /// </summary>
        void SetText(string text)
        {
            _alertPrice.TextChanged -= AlertPriceTextChanged;
            _alertPrice.Text = text;
            _alertPrice.TextChanged += AlertPriceTextChanged;
        }

        private void InitAdapter()
        {
            _adapter = new AlertWhenAdapter(_spinner);
            _spinner.Adapter = _adapter;
        }

        private void SetBinding()
        {
            var bindingSet = this.CreateBindingSet<EditAlertView, EditAlertViewModel>();
            bindingSet.Bind(_adapter).For(v => v.ItemsSource).To(vm => vm.AlertWhenTypeSource);
            bindingSet.Bind(_adapter).For(v => v.SelectedItem).To(vm => vm.SelectedAlertWhenType);

            bindingSet.Apply();
        }

        #endregion

        #region Protected Properties

        protected override int FragmentId => Resource.Layout.fragment_edit_alert;

        #endregion

        #region Private Variables

        EditText _alertPrice;
        Spinner _spinner;
        AlertWhenAdapter _adapter;
        ConstraintLayout _mainContainer;

        #endregion       
    }
}
