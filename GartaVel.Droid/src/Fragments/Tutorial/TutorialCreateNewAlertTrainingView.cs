/*
 * A tutorial step for creating an alert, shown in the main content frame without a back stack
 * entry. Its only work in code is fading out its cover view.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using GartaVel.Core.ViewModels.Main;
using GartaVel.Core.ViewModels.Tutorial;
using GartaVel.Droid.Fragments.Base;
using GartaVel.Droid.Helpers;

namespace GartaVel.Droid.Fragments.Tutorial
{
    /// <summary>
    /// New alert step: a cover fades away to reveal the step, and is gone once the fade ends.
    /// </summary>
    [MvxFragmentPresentation(
        typeof(MainViewModel),
        Resource.Id.ContentFrame,
        AddToBackStack = false,
        ExitAnimation = Resource.Animation.slide_from_bottom_anim,
        EnterAnimation = Resource.Animation.slide_to_bottom_anim,
        PopBackStackImmediateFlag = MvxPopBackStack.Inclusive)]

    [Register("GartaVel.Droid.Fragments.Tutorial.TutorialCreateNewAlertTrainingView")]
    public class TutorialCreateNewAlertTrainingView : BaseFragment<TutorialCreateNewAlertTrainingViewModel>
    {
        /// <summary>
        /// The view_blur view laid over the step, assigned in InitComponents.
        /// </summary>
        private View _viewCover;

        protected override int FragmentId => Resource.Layout.TutorialCreateNewAlertTrainingView;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            IsBackPressedEnabled = true;
            // Animates alpha to 0 over 600 ms. _viewCover is assigned only in InitComponents, so
            // that must have run before this line or it throws on null.
            _viewCover.Animate().Alpha(0).SetDuration(600).SetListener(new OnAnimationListener(_viewCover, null)).Start();
        }

        protected override void InitComponents(View view, Bundle savedInstanceState)
        {
            // Looked up here so OnViewCreated can animate it.
            _viewCover = view.FindViewById<View>(Resource.Id.view_blur);
        }
    }
}
