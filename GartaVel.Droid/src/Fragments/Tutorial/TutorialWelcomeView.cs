/*
 * Shows one page of the tutorial inside the main screen's content frame. The base class inflates
 * and binds the layout, then calls InitComponents, which finds three text views and sets their
 * text, bolding the leading words of two lines with style spans. Once the view exists, back
 * presses are turned on and routed to this page.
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
using GartaVel.Core.ViewModels.Tutorial;
using GartaVel.Droid.Fragments.Base;
using GartaVel.Core.Models;
using GartaVel.Droid.Adapters;
using GartaVel.Droid.CustomDataBindings;
using GartaVel.Droid.Extensions;
using Android.Graphics;
using Android.Text;
using Android.Text.Style;
using Android.Graphics.Drawables.Shapes;
using Android.Text.Method;

namespace GartaVel.Droid.Fragments.Tutorial
{
    /// <summary>
    /// Presented in the content frame of the MainViewModel host without being added to the back
    /// stack, so the back command, not the fragment stack, handles going back.
    /// </summary>
    [MvxFragmentPresentation(
        typeof(MainViewModel),
        Resource.Id.ContentFrame,
        AddToBackStack = false,
        ExitAnimation = Resource.Animation.slide_from_bottom_anim,
        EnterAnimation = Resource.Animation.slide_to_bottom_anim,
        PopBackStackImmediateFlag = MvxPopBackStack.Inclusive)]

    [Register("GartaVel.Droid.Fragments.Tutorial.TutorialWelcomeView")]
    public class TutorialWelcomeView : BaseFragment<TutorialWelcomeViewModel>
    {
        /// <summary>
        /// Set in InitComponents and used only by SetupCustomLableFormat.
        /// </summary>
        private TextView _txtCreateAlert;
        private TextView _txtGetNotified;
        private TextView _txtTermsAndConditions;

        /// <summary>
        /// Inflated and bound by the base class in OnCreateView.
        /// </summary>
        protected override int FragmentId => Resource.Layout.TutorialWelcomeView;

        /// <summary>
        /// Runs after OnCreateView has reset back handling to off, so back navigation is re-enabled
        /// here.
        /// </summary>
        public async override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // The setter also points the activity's back action at this fragment's BackAction.
            IsBackPressedEnabled = true;
        }

        /// <summary>
        /// Called from the base OnCreateView before the view is returned, so the text is in place
        /// before the view is shown.
        /// </summary>
        protected override void InitComponents(View view, Bundle savedInstanceState)
        {
            _txtCreateAlert = view.FindViewById<TextView>(Resource.Id.txtCreateAlert);
            _txtGetNotified = view.FindViewById<TextView>(Resource.Id.txtGetNotified);
            _txtTermsAndConditions = view.FindViewById<TextView>(Resource.Id.txtTermsAndConditions);

            // Must follow the lookups above, since it writes to all three fields.
            SetupCustomLableFormat();
        }

        /// <summary>
        /// Span ends are exclusive character indexes into the literal strings below; editing the
        /// text means recounting them.
        /// </summary>
        private void SetupCustomLableFormat()
        {
            // Plain text with no styling, unlike the two spanned lines below.
            _txtTermsAndConditions.Text = "Terms & Conditions";

            SpannableString createAlertText = new SpannableString("Create alerts for global");
            // Bolds characters 0 to 12, the first 13 characters of the line.
            createAlertText.SetSpan(new StyleSpan(TypefaceStyle.Bold), 0, 13, SpanTypes.ExclusiveExclusive);
            _txtCreateAlert.TextFormatted = createAlertText;

            SpannableString getNotifiedText = new SpannableString("Get notified in realtime.");
            // Bolds characters 0 to 11, the first 12 characters of the line.
            getNotifiedText.SetSpan(new StyleSpan(TypefaceStyle.Bold), 0, 12, SpanTypes.Priority);
            _txtGetNotified.TextFormatted = getNotifiedText;
        }
    }
}
