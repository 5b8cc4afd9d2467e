/*
 * Base for MvvmCross fragments hosted in MainActivity. OnCreateView inflates the layout named by
 * FragmentId with bindings, resets back handling, and lets the subclass find its views in
 * InitComponents. It then sets the activity's drawer lock mode. The back flag and keyboard hiding
 * write to the shared MainActivity, so the host must be a MainActivity; another host makes these
 * casts null and the calls throw.
 */
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using GartaVel.Core.ViewModels.Base;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.ViewModels;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using GartaVel.Droid.Activities;

namespace GartaVel.Droid.Fragments.Base
{
    public abstract class BaseFragment : MvxFragment
    {
        protected abstract int FragmentId { get; }

        protected abstract void InitComponents(View view, Bundle savedInstanceState);

        public MvxAppCompatActivity ParentActivity => (MvxAppCompatActivity)Activity;


        public void HideKeyboard()
        {
            (ParentActivity as MainActivity).HideSoftKeyboard();
        }


        public override void OnStop()
        {
            base.OnStop();
            HideKeyboard();
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            // The view from the base call is not returned; the fragment's own layout is inflated
            // with a null parent and becomes its view.
            var bindedView = this.BindingInflate(FragmentId, null);
            // Resets back handling for every new view; subclasses that want back enabled set it
            // after this, for example in OnViewCreated, which runs later.
            IsBackPressedEnabled = false;
            InitComponents(bindedView, savedInstanceState);
            SetUpDrawerLayout();
            return bindedView;
        }

        /// <summary>
        /// Write-only: it also stores BackAction on the activity, so the activity's back handling
        /// runs this fragment's BackCommand.
        /// </summary>
        protected bool IsBackPressedEnabled
        {
            set
            {
                (ParentActivity as MainActivity).IsBackPressedEnabled = value;
                (ParentActivity as MainActivity).BackAction = BackAction;
            }
        }

        public void BackAction()
        {
            (ViewModel as BaseViewModel)?.BackCommand?.Execute();
        }

        protected void SetContentDescription(View view, string text)
        {
            if (view == null)
            {
                return;
            }

            view.ContentDescription = text;
        }

        protected void SetImportantForAccessibility(View view, ImportantForAccessibility importantForAccessibility)
        {
            if (view == null)
            {
                return;
            }

            view.ImportantForAccessibility = importantForAccessibility;
        }

        /// <summary>
        /// The drawer is locked closed; the settings, password and account screens close it and
        /// unlock it.
        /// </summary>
        private void SetUpDrawerLayout()
        {
            int lockMode = DrawerLayout.LockModeLockedClosed;
            // Runs for every new view, so the last fragment to create its view decides the drawer
            // mode for the whole activity.
            if (FragmentId == Resource.Layout.SettingsView
                || FragmentId == Resource.Layout.ChangePasswordView
                || FragmentId == Resource.Layout.EditAccountView)
            {
                (Activity as MainActivity).DrawerLayout.CloseDrawers();
                lockMode = DrawerLayout.LockModeUnlocked;
            }

            (Activity as MainActivity).DrawerLayout.SetDrawerLockMode(lockMode);
        }
    }

    public abstract class BaseFragment<TViewModel> : BaseFragment
        where TViewModel : class, IMvxViewModel
    {
        /// <summary>
        /// Casts the base view model; a view model of another type throws InvalidCastException on
        /// read.
        /// </summary>
        public new TViewModel ViewModel
        {
            get => (TViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }
    }
}
