/*
 * Runs the screen for creating a price alert, with a company search box with suggestions, a price
 * field held to a numeric format, and a spinner for the alert condition. OnViewCreated builds the
 * two adapters and then binds them to the view model, using the views that InitComponents looked
 * up. The price handler is attached only between OnStart and OnStop. It shares _oldCharSequence
 * with SetText and OnStart, so each edit can be checked against, and rolled back to, the text
 * before it. Touches on the background container or the spinner hide the soft keyboard.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Support.Constraints;
using Android.Text;
using Android.Views;
using Android.Widget;
using GartaVel.Core.ViewModels;
using GartaVel.Droid.Activities;
using GartaVel.Droid.Adapters;
using GartaVel.Droid.CustomViews;
using GartaVel.Droid.Helpers;
using GartaVel.Droid.Fragments.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Android.Content;

namespace GartaVel.Droid.Fragments
{
    [MvxFragmentPresentation(typeof(Core.ViewModels.Main.MainViewModel), Resource.Id.page_container, true)]
    [Android.Runtime.Register("GartaVel.Droid.Fragments.NewAlertView")]
    public class NewAlertView : BaseFragment<NewAlertViewModel>, View.IOnTouchListener
    {
        protected override int FragmentId { get => Resource.Layout.fragment_new_alert; }
        private DelayAutoCompleteTextView _autoCompleteSearch;
        private EditText _alertPrice;
        private Spinner _spinner;
        private ConstraintLayout _currentPrice;
        private ConstraintLayout _mainContainer;
        public CompanyAdapter _autoCompleteTextAdapter;
        private AlertWhenAdapter _adapter;
        private char _defaultSeparator => DecimalSeparatorHelper.GetCurrentDecimalSeparator();

        /// <summary>
        /// Returns false so the touch is not consumed and the touched view, such as the spinner,
        /// still reacts to it after the keyboard is hidden.
        /// </summary>
        public bool OnTouch(View v, MotionEvent e)
        {
            (ParentActivity as MainActivity).HideSoftKeyboard();
            return false;
        }

        public override void OnViewCreated(View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            InitAdapter();
            SetBinding();
        }

        /// <summary>
        /// Removing the handler here and adding it in OnStart means it is attached once for each
        /// started period and never twice.
        /// </summary>
        public override void OnStop()
        {
            base.OnStop();
            _alertPrice.TextChanged -= OnAlertPriceTextChanged;
        }

        public override void OnStart()
        {
            base.OnStart();
            _alertPrice.TextChanged += OnAlertPriceTextChanged;
            // The bound text was set while the handler was off, so the comparisons start from it.
            _oldCharSequence = _alertPrice.Text;
        }

        protected override void InitComponents(View view, Android.OS.Bundle savedInstanceState)
        {
            _autoCompleteSearch = view.FindViewById<DelayAutoCompleteTextView>(Resource.Id.autotext_search);
            _alertPrice = view.FindViewById<EditText>(Resource.Id.txt_price);
            _spinner = view.FindViewById<Spinner>(Resource.Id.btn_alert_when);
            _currentPrice = view.FindViewById<ConstraintLayout>(Resource.Id.relative_current_price);
            _mainContainer = view.FindViewById<ConstraintLayout>(Resource.Id.relative_container);
            // Converts the shared spinner offset from dp to pixels so the drop-down sits at the
            // same visual distance on any screen density.
            _spinner.DropDownVerticalOffset = SizeHelper.DpToPx(SizeHelper.SpinnerOffsetY);
            // Registering this fragment as the touch listener routes taps on the background and
            // the spinner to OnTouch.
            _mainContainer.SetOnTouchListener(this);
            _spinner.SetOnTouchListener(this);
            // A threshold of 1 asks for suggestions as soon as one character is typed.
            _autoCompleteSearch.Threshold = 1;
            View btn_back = view.FindViewById<View>(Resource.Id.back_pannelbanner);
            SetContentDescription(btn_back, "Go back to watchlist");
        }

        /// <summary>
        /// Keeps the price at up to 7 whole digits and up to 2 decimals, with the locale's decimal
        /// separator. An edit that breaks the pattern is undone, so "1234567" followed by one more
        /// digit returns to "1234567".
        /// </summary>
        private void OnAlertPriceTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (string.IsNullOrEmpty(e.Text.ToString()))
                {
                    // SetText clears the field without raising this handler again.
                    SetText(string.Empty);
                    return;
                }
                // Accepts "1234567" and "12,5", but rejects "12345678" and "12.345".
                string pattern = @"^((\d{1,7})|(\d{1,7}[.|,]{1}\d{0,2})){1}$";
                if (_defaultSeparator == ',' && e.Text.ToString().Contains('.'))
                {            
                    // Under a comma locale a typed '.' becomes ',', so "12." turns into "12,".
                    // This assignment is not made through SetText, so it raises TextChanged again
                    // and the new text passes through this handler.
                    _alertPrice.Text = e.Text.ToString().Replace('.', ',');
                    _alertPrice.SetSelection(_alertPrice.Text.Length);
                    return;
                }
                else if (_defaultSeparator == '.' && e.Text.ToString().Contains(','))
                {
                    // Under a dot locale a typed ',' cuts the text from its last comma to the end,
                    // so "12,5" becomes "12".
                    _alertPrice.Text = e.Text.ToString()
                        .Remove(e.Text.ToString().LastIndexOf(','),
                        e.Text.ToString().Substring(e.Text.ToString().LastIndexOf(',')).Length);
                    _alertPrice.SetSelection(_alertPrice.Text.Length);
                    return;
                }
                // Only a deletion drops the decimals with the separator; typed text that replaces
                // the separator stays.
                else if (e.AfterCount == 0 && (_oldCharSequence.Contains('.') && !e.Text.ToString().Contains('.') && _defaultSeparator == '.' ||
                    _oldCharSequence.Contains(',') && !e.Text.ToString().Contains(',') && !e.Text.ToString().Contains('.') && _defaultSeparator == ','))
                {      
                    // A deletion of the separator drops everything from the separator on in the
                    // earlier text. If "12.50" loses its '.', the field becomes "12" and not
                    // "1250".
                    SetText(_oldCharSequence.Remove(_oldCharSequence.LastIndexOf(_defaultSeparator), _oldCharSequence.Substring(_oldCharSequence.LastIndexOf(_defaultSeparator)).Length));
                    _alertPrice.SetSelection(_alertPrice.Text.Length);
                    return;
                }
                if (string.IsNullOrEmpty(e.Text.ToString()))
                {
                    return;
                }
                var isMatch = Regex.IsMatch(e.Text.ToString(), pattern);
                if (!isMatch)
                {
                    // Goes back to the text before this edit, which also holds when the edit is the
                    // whole text set again above, and puts the cursor where the edit began.
                    SetText(_oldCharSequence);
                    _alertPrice.SetSelection(e.Start);
                }
            }
            finally
            {
                // Runs on every path, including the early returns, so the next change is always
                // compared with the text the field holds after this event, with '.' stored as ','
                // under a comma locale.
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
        /// Detaches the handler around the assignment so that setting the text does not raise
        /// OnAlertPriceTextChanged again.
        /// </summary>
        private void SetText(string text)
        {
            _alertPrice.TextChanged -= OnAlertPriceTextChanged;
            _alertPrice.Text = text;
            _alertPrice.TextChanged += OnAlertPriceTextChanged;
        }

        /// <summary>
        /// Holds the field's text as it stood after the last handled change. It is the rollback
        /// target for rejected edits and the reference for spotting a deleted separator.
        /// </summary>
        private string _oldCharSequence = string.Empty;

        private void InitAdapter()
        {
            // The company adapter receives the fragment, the search box and the current-price
            // layout as well as the list.
            _autoCompleteTextAdapter = new CompanyAdapter(this, _autoCompleteSearch, _currentPrice);
            _autoCompleteSearch.Adapter = _autoCompleteTextAdapter;

            _adapter = new AlertWhenAdapter(_spinner);
            _spinner.Adapter = _adapter;
        }

        /// <summary>
        /// Binds each adapter's item list and selected item to the view model properties. None of
        /// these bindings act until Apply is called at the end.
        /// </summary>
        private void SetBinding()
        {
            var set = this.CreateBindingSet<NewAlertView, NewAlertViewModel>();

            set.Bind(_adapter).For(v => v.ItemsSource).To(vm => vm.AlertWhenTypeSource);
            set.Bind(_adapter).For(v => v.SelectedItem).To(vm => vm.SelectedAlertWhenType);

            set.Bind(_autoCompleteTextAdapter).For(v => v.ItemsSource).To(vm => vm.CompaniesName);
            set.Bind(_autoCompleteTextAdapter).For(v => v.SelectedItem).To(vm => vm.SelectedCompany);

            set.Apply();
        }
    }
}
