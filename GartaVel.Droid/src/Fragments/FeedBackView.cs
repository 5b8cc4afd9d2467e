/*
 * Feedback screen with three buttons whose titles come from the view model as HTML. A menu icon
 * hides the keyboard and opens the main activity's side drawer, and its click handler is attached
 * only while the fragment is resumed.
 */
namespace GartaVel.Droid.Fragments
{
    using System;
    using Android.OS;
    using Android.Support.V4.Text;
    using Android.Views;
    using Android.Widget;
    using GartaVel.Core.ViewModels;
    using GartaVel.Core.ViewModels.Main;
    using GartaVel.Droid.Activities;
    using GartaVel.Droid.Fragments.Base;
    using MvvmCross.Platforms.Android.Presenters.Attributes;

    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, false)]
    public class FeedBackView : BaseFragment<FeedBackViewModel>
    {
        #region Protected Properties

        protected override int FragmentId => Resource.Layout.fragment_feed_back_view;

        View _viewMenu;

        #endregion

        #region Private Methods

        protected override void InitComponents(View view, Bundle savedInstanceState)
        {
            IsBackPressedEnabled = true;
            _viewMenu = view.FindViewById<View>(Resource.Id.viewMenu);
            SetContentDescription(_viewMenu, "Open sidebar menu");
            var reportABugButton = view.FindViewById<Button>(Resource.Id.btnSendReportABug);
            var requestAFeatureButton = view.FindViewById<Button>(Resource.Id.btnRequestAFeature);
            var generalRequestButton = view.FindViewById<Button>(Resource.Id.btnSendGeneralRequest);

            // Each title is read from ViewModel, so the view model must be set by the time
            // InitComponents runs.
            ConfigureButtonTitle(reportABugButton, ViewModel.ReportABugHtmlFormattedTitle);
            ConfigureButtonTitle(requestAFeatureButton, ViewModel.RequestAFeatureHtmlFormattedTitle);
            ConfigureButtonTitle(generalRequestButton, ViewModel.GeneralRequestHtmlFormattedTitle);
        }

        public override void OnResume()
        {
            base.OnResume();
            _viewMenu.Click += onMenuClick;
        }

        public override void OnPause()
        {
            base.OnPause();
            _viewMenu.Click -= onMenuClick;
        }

        private void ConfigureButtonTitle(Button button, string formattedTitle)
        {
            // HtmlCompat turns the HTML title into styled text in legacy mode, so the markup shows
            // as formatting instead of raw tags.
            button.TextFormatted = HtmlCompat.FromHtml(formattedTitle, HtmlCompat.FromHtmlModeLegacy);
        }

        private void onMenuClick(object sender, EventArgs e)
        {
            // The keyboard is hidden before the drawer opens. The cast requires the parent
            // activity to be a MainActivity, and GravityCompat.Start opens the drawer on the start
            // edge.
            HideKeyboard();
            ((MainActivity)ParentActivity).DrawerLayout.OpenDrawer(Android.Support.V4.View.GravityCompat.Start);
        }
        #endregion
    }
}
