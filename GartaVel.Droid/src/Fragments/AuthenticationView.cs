/*
 * Shows a Google sign-in button whose label is replaced with a fixed text. Tapping the button
 * marks the view model busy, gets an authenticator from the view model and starts that
 * authenticator's sign-in activity. The fragment is presented in the main content frame without
 * being added to the back stack.
 */
namespace GartaVel.Droid.Fragments
{
    using System;
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using Android.Content.Res;
    using Android.Gms.Common;
    using Android.Gms.Common.Apis;
    using Android.Graphics;
    using Android.OS;
    using Android.Support.V7.Widget;
    using Android.Views;
    using Android.Widget;
    using GartaVel.Core.ViewModels;
    using GartaVel.Core.ViewModels.Main;
    using GartaVel.Droid.Activities;
    using GartaVel.Droid.Fragments.Base;
    using GartaVel.Droid.Helpers;
    using MvvmCross.Binding.BindingContext;
    using Xamarin.Auth;
    using MvvmCross.Platforms.Android.Views;
    using MvvmCross.Platforms.Android.Presenters.Attributes;


    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, AddToBackStack = false)]
    public class AuthenticationView : BaseFragment<AuthenticationViewModel>
    {
        #region Android LifeCycle

        public override async void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            IsBackPressedEnabled = true;
        }

        #endregion

        #region Protected Properties

        protected override int FragmentId => Resource.Layout.fragment_authentication_view;

        #endregion

        #region Private Methods

        protected override void InitComponents(View view, Bundle savedInstanceState)
        {
            _btnAuthenticationWithGoogle = view.FindViewById<SignInButton>(Resource.Id.btn_authentication_with_google);
            _btnAuthenticationWithGoogle.Click += OnAuthenticationWithGoogle;
            // The label is changed through the button's child TextView, which SetGoogleButtonText
            // looks up.
            SetGoogleButtonText(_btnAuthenticationWithGoogle, "Connect with Google");
        }

        private void OnAuthenticationWithGoogle(object sender, EventArgs e)
        {
            this.ViewModel.IsBusy = true;
            CustomTabsConfiguration.CustomTabsClosingMessage = null;
            // The view model's result is cast to Xamarin.Auth's Authenticator because GetUI is
            // called on that type. On Android, GetUI returns an Intent, and StartActivity launches
            // it for the sign-in flow.
            Authenticator googleAuthenticator = (Authenticator)ViewModel.GoogleAuthenticator("YOUR_GOOGLE_ANDROID_CLIENT_ID.apps.googleusercontent.com", "com.gartavel.droid:/oauth2redirect");
            var uiAuthenticator = googleAuthenticator.GetUI(this.Context);
            this.StartActivity(uiAuthenticator);
        }

        private void SetGoogleButtonText(SignInButton signInButton, string buttonText)
        {
            signInButton.PointerIcon = null;
            // Walks only the button's direct children, sets the text of the first TextView and
            // then stops. If no child is a TextView, the label stays unchanged.
            for (int i = 0; i < signInButton.ChildCount; i++)
            {
                var view = signInButton.GetChildAt(i);
                if (view is TextView)
                {
                    var textView = (TextView)view;
                    textView.Text = buttonText;
                    return;
                }
            }
        }

        #endregion

        #region Private Variables

        SignInButton _btnAuthenticationWithGoogle;

        #endregion
    }
}
