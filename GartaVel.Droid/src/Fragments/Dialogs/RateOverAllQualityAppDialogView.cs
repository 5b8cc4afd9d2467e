/*
 * Rating popup in the dialog frame for RateOverAllQualityAppDialogViewModel that manages the
 * keyboard. While shown, it sets the window's soft input mode to pan, and on stop it sets it to
 * always hidden. Tapping the popup container hides the keyboard; the click handler is attached on
 * start and removed on stop.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Support.V4.App;
using Android.Support.V4.View;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using GartaVel.Core.ViewModels.Main;
using GartaVel.Core.ViewModels.Dialogs;
using GartaVel.Droid.Fragments.Base;

namespace GartaVel.Droid.Fragments.Dialogs
{
    [MvxFragmentPresentation(
        typeof(MainViewModel),
        Resource.Id.DialogFrame,
        AddToBackStack = false,
        ExitAnimation = Resource.Animation.popup_hide_effect,
        EnterAnimation = Resource.Animation.popup_show_effect,
        PopBackStackImmediateFlag = MvxPopBackStack.Inclusive)]

    [Register("GartaVel.Droid.Fragments.RateUsDialogView")]
    public class RateOverAllQualityAppDialogView : BaseFragment<RateOverAllQualityAppDialogViewModel>
    {
        private Android.Support.Constraints.ConstraintLayout _popupContainer;

        protected override int FragmentId => Resource.Layout.RateUsDialogView;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            // Pan mode is set both here and in OnStart, so it also applies when the fragment
            // restarts without recreating its view.
            _popupContainer = view.FindViewById<Android.Support.Constraints.ConstraintLayout>(Resource.Id.popupContainer);
            (ParentActivity as Activities.MainActivity).Window.SetSoftInputMode(SoftInput.AdjustPan);
            base.OnViewCreated(view, savedInstanceState);
        }

        public override void OnStart()
        {
            base.OnStart();
            _popupContainer.Click += OnPopupContainerClick;
            (ParentActivity as Activities.MainActivity).Window.SetSoftInputMode(SoftInput.AdjustPan);
        }

        public override void OnStop()
        {
            base.OnStop();
            // StateAlwaysHidden on stop changes the shared MainActivity window, so the next screen
            // starts with the keyboard hidden.
            _popupContainer.Click -= OnPopupContainerClick;
            (ParentActivity as Activities.MainActivity).Window.SetSoftInputMode(SoftInput.StateAlwaysHidden);
        }

        private void OnPopupContainerClick(object sender, EventArgs e)
        {
            // Uses BaseFragment.HideKeyboard, which requires a MainActivity host.
            HideKeyboard();
        }

        protected override void InitComponents(View view, Bundle savedInstanceState)
        {
        }
    }
}
