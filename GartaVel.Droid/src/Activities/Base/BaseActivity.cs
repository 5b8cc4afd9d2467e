using GartaVel.Droid.Implementations;
using MvvmCross.Droid.Support.V7.AppCompat;
using Android.OS;
using Android.Views.InputMethods;
using Acr.UserDialogs;
using System.ComponentModel;
using System;

namespace GartaVel.Droid.Activities.Base
{
    /// <summary>
    /// Base activity: inflates LayoutResource and prepares dialogs against this activity before a
    /// subclass runs.
    /// </summary>
    public abstract class BaseActivity<TViewModel> : MvxAppCompatActivity<TViewModel>
        where TViewModel : class, MvvmCross.ViewModels.IMvxViewModel, MvvmCross.ViewModels.IMvxNotifyPropertyChanged
    {
        #region Protected propertys
		protected abstract int LayoutResource { get; }

		/// <summary>
		///The action to perform to return to a previous state.
		/// </summary>
        public Action BackAction { get; set; }

		/// <summary>
		///Indicates if the operating system can navigate to the other backgrounded context of the app.
		/// </summary>
        public bool IsBackPressedEnabled { get; set; }
        #endregion

        #region Public propertys
        public new TViewModel ViewModel
        {
            get
            {
                return (TViewModel)base.ViewModel;
            }
        }
        #endregion
        #region Methods Overrides
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(LayoutResource);
            // Dialog services get this activity here, so they must be initialised after
            // SetContentView and before view-model logic runs.
            UserDialogs.Init(this);
            AlertService.Init(this);
            // Subscription is paired with removal in OnDestroy so the view model does not keep the
            // activity alive.
            ViewModel.PropertyChanged += OnViewModelChanged;
        }

        protected override void OnDestroy()
		{
            base.OnDestroy();
            ViewModel.PropertyChanged -= OnViewModelChanged;
		}

		public override void OnBackPressed()
		{
			base.OnBackPressed();
		}
        #endregion
        #region Events
        #region INotifyPropertyChanged Methods
		public virtual void OnViewModelChanged(object sender, PropertyChangedEventArgs e)
		{
		}
        #endregion
        #endregion
        /// <summary>
        /// Clears the focus of the currently focused view.
        /// </summary>
        public void HideSoftKeyboardMenu()
        {
            CurrentFocus?.ClearFocus();
        }

        /// <summary>
        /// Hides the soft keyboard.
        /// </summary>
        public void HideSoftKeyboard()
        {
            if (CurrentFocus == null)
            {
                return;
            }

            // Hides the keyboard for the focused view's window, then clears focus; with no focus
            // nothing happens.
            var imm = (InputMethodManager)GetSystemService(InputMethodService);
            imm.HideSoftInputFromWindow(CurrentFocus.WindowToken, 0);
            CurrentFocus.ClearFocus();
        }
    }
}
