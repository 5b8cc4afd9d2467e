/*
 * Fragment shown in the main frame of the MainViewModel activity with fade animations. It finds
 * the blur view and attaches a click handler while started, removing it on stop so restarts don't
 * stack handlers.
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
using GartaVel.Droid.Activities;

namespace GartaVel.Droid.Fragments.Dialogs
{
    [MvxFragmentPresentation(
        typeof(MainViewModel),
        Resource.Id.MainFrame,
        ExitAnimation = Resource.Animation.abc_fade_out,
        EnterAnimation = Resource.Animation.abc_fade_in,
        PopBackStackImmediateFlag = MvxPopBackStack.Inclusive)]

    [Register("GartaVel.Droid.Fragments.BlurDialogView")]
    public class BlurDialogView : BaseFragment<BlurDialogViewModel>
    {
        private View _blurView;

        protected override int FragmentId => Resource.Layout.BlurDialogView;

        protected override void InitComponents(View view, Bundle savedInstanceState)
        {
            // Runs from BaseFragment.OnCreateView, before OnStart, so _blurView is set by the time
            // the handler is attached.
            _blurView = view.FindViewById<View>(Resource.Id.blurView);
        }

        public override void OnStart()
        {
            base.OnStart();
            // Attaching a click listener makes the view clickable, so taps on the blur layer are
            // consumed by it instead of reaching views behind it.
            _blurView.Click += OnBlurViewClick;
        }

        public override void OnStop()
        {
            base.OnStop();
            _blurView.Click -= OnBlurViewClick;
        }

        private void OnBlurViewClick(object sender, EventArgs e)
        {
        }
    }
}
