/*
 * A tutorial step with no code of its own beyond its layout and back handling. It is shown in the
 * main content frame, replaces the current fragment without a back stack entry, and uses the slide
 * animations named in the attribute.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using GartaVel.Core.ViewModels.Main;
using GartaVel.Core.ViewModels.Tutorial;
using GartaVel.Droid.Fragments.Base;

namespace GartaVel.Droid.Fragments.Tutorial
{
    /// <summary>
    /// Alerts list step, the last one; its next step ends the tutorial.
    /// </summary>
    [MvxFragmentPresentation(
        typeof(MainViewModel),
        Resource.Id.ContentFrame,
        AddToBackStack = false,
        ExitAnimation = Resource.Animation.slide_from_bottom_anim,
        EnterAnimation = Resource.Animation.slide_to_bottom_anim,
        PopBackStackImmediateFlag = MvxPopBackStack.Inclusive)]

    [Register("GartaVel.Droid.Fragments.Tutorial.TutorialAlertsListTrainingView")]
    public class TutorialAlertsListTrainingView : BaseFragment<TutorialAlertsListTrainingViewModel>
    {
        protected override int FragmentId => Resource.Layout.TutorialAlertsListTrainingView;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Set after the base setup, as in the other tutorial steps.
            IsBackPressedEnabled = true;
        }

        /// <summary>
        /// This step looks up no views and sets no bindings in code.
        /// </summary>
        protected override void InitComponents(View view, Bundle savedInstanceState)
        {
        }
    }
}
