/*
 * Instruction popup for RateTheAppDialogViewModel in the dialog frame, kept off the back stack.
 * Its OnViewCreated, OnStart and OnStop overrides only call the base, so its view comes entirely
 * from BaseFragment binding the RateUsInstructionDialogView layout.
 */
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
using Android.Net;

namespace GartaVel.Droid.Fragments.Dialogs
{
    /// <summary>
    /// Shown inside the MainViewModel activity, in DialogFrame, with the popup show and hide
    /// animations.
    /// </summary>
    [MvxFragmentPresentation(
        typeof(MainViewModel),
        Resource.Id.DialogFrame,
        AddToBackStack = false,
        ExitAnimation = Resource.Animation.popup_hide_effect,
        EnterAnimation = Resource.Animation.popup_show_effect,
        PopBackStackImmediateFlag = MvxPopBackStack.Inclusive)]

    [Register("GartaVel.Droid.Fragments.RateTheAppDialogView")]
    public class RateTheAppDialogView : BaseFragment<RateTheAppDialogViewModel>
    {
        protected override int FragmentId => Resource.Layout.RateUsInstructionDialogView;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
        }

        public override void OnStart()
        {
            base.OnStart();
        }

        public override void OnStop()
        {
            base.OnStop();
        }

        /// <summary>
        /// Empty: this fragment looks up no views.
        /// </summary>
        protected override void InitComponents(View view, Bundle savedInstanceState)
        {
        }
    }
}
