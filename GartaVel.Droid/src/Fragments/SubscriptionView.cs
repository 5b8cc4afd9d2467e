/*
 * Shows the subscription screen, where clicking the banner view opens the main activity's
 * navigation drawer from the start edge. The handler is added in OnStart and removed in OnStop, so
 * a stop followed by a start still leaves exactly one handler attached. InitComponents turns on
 * IsBackPressedEnabled and keeps the banner view, which those lifecycle methods then use.
 */
using System;
using Android.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using GartaVel.Core.ViewModels;
using GartaVel.Droid.Activities;
using GartaVel.Droid.Adapters;
using GartaVel.Droid.Extensions;
using GartaVel.Droid.Fragments.Base;
using GartaVel.Droid.Helpers;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using static Android.Widget.GridView;

namespace GartaVel.Droid.Fragments
{
    [MvxFragmentPresentation(typeof(Core.ViewModels.Main.MainViewModel), Resource.Id.page_container, false)]
    [Android.Runtime.Register("GartaVel.Droid.Fragments.SubscriptionView")]
    public class SubscriptionView : BaseFragment<SubscriptionViewModel>
    {
        protected override int FragmentId => Resource.Layout.fragment_subscription;

        private View _viewMenu;

        protected override void InitComponents(View view, Android.OS.Bundle savedInstanceState)
        {
            IsBackPressedEnabled = true;
            _viewMenu = view.FindViewById<View>(Resource.Id.back_pannelbanner);
        }

        public override void OnStart()
        {
            base.OnStart();
            // Pairs with the removal in OnStop, so repeated starts do not stack handlers.
            _viewMenu.Click += onMenuClick;
        }

        public override void OnStop()
        {
            base.OnStop();
            _viewMenu.Click -= onMenuClick;
        }

        /// <summary>
        /// Casts ParentActivity to MainActivity directly, so this fragment must be hosted by a
        /// MainActivity.
        /// </summary>
        private void onMenuClick(object sender, System.EventArgs e)
        {
            ((MainActivity)ParentActivity).DrawerLayout.OpenDrawer((int)GravityFlags.Start);
        }
    }
}
