/*
 * Runs the app's launcher screen, a drawer layout whose content area hosts MvvmCross fragments. On
 * creation it binds to a background service, finds the drawer and, on a fresh start only, asks the
 * view model to show the first screen. Resume and pause unlock or lock the service binder and
 * remove or set a secure-storage flag, so the flag exists only while the activity is paused. Back
 * presses go first to the drawer, then trim the fragment back stack, then end the app on its two
 * root screens, and otherwise reach the default handler or the top fragment's view model.
 */
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Support.V4.App;
using GartaVel.Core.ViewModels;
using GartaVel.Core.ViewModels.Main;
using GartaVel.Droid.Activities.Base;
using GartaVel.Droid.Backgrounding;
using GartaVel.Droid.Implementations;

using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Plugin.SecureStorage;

namespace GartaVel.Droid.Activities
{
	#pragma warning disable CS0618
	[MvxActivityPresentation]
	[Activity(
		Label = "GartaVel",
		MainLauncher = true,
		Theme = "@style/AppTheme",
		NoHistory = false,
		ScreenOrientation = ScreenOrientation.Portrait,
		LaunchMode = LaunchMode.SingleTop,
		WindowSoftInputMode = SoftInput.StateAlwaysHidden,
		Name = "GartaVel.Droid.Activities.MainActivity"
	)]
	public class MainActivity : BaseActivity<MainViewModel>
	{
		#region Backgrounding support
		private BackgroundServiceConnection _backgroundServiceConnection;
		#endregion
        
		#region BaseActivity Propertys Overrides
		protected override int LayoutResource => Resource.Layout.activity_main;
		#endregion

		public DrawerLayout DrawerLayout { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
			// The base call sets the content view, so FindViewById below only works after it.
			base.OnCreate(bundle);
			RunBackgroundService();
			DrawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawerLayout);

            // A non-null bundle means the activity is being recreated with restored fragments, so
            // the first screen is not shown a second time.
            if (ViewModel == null || bundle != null)
            {
                return;
            }

            ViewModel.ShowFirstViewModelCommand?.Execute();
        }

        protected override void OnResume()
		{
			// The connection or its binder may still be null here; the null-conditional calls then
			// do nothing.
			_backgroundServiceConnection?.Binder?.Unlocked();
			CrossSecureStorage.Current.DeleteKey("IsAndroidBackgroundMode");
			base.OnResume();
		}

		protected override void OnPause()
		{
			_backgroundServiceConnection?.Binder?.Locked();
			CrossSecureStorage.Current.SetValue("IsAndroidBackgroundMode", "true");
			base.OnPause();
		}

		public override void OnBackPressed()
		{
            // An open start drawer takes the press: it is closed and no navigation happens.
            if (DrawerLayout != null && DrawerLayout.IsDrawerOpen(GravityCompat.Start) && !IsFinishing)
            {
                DrawerLayout.CloseDrawers();
                return;
            }
            //Pop fragment when back click many fragment on same position
            for (int i = this.SupportFragmentManager.BackStackEntryCount - 1; i >= 0; i--)
            {
                // Scans from the top of the stack down to the newest Watchlists or FeedBack entry
                // and pops every entry above it; with a matching entry of id 4, popping from id 5
                // inclusive leaves entry 4 on top.
                var entry = SupportFragmentManager.GetBackStackEntryAt(i);

                if (entry.Name.Contains("GartaVel.Droid.Fragments.WatchlistsView") || entry.Name.Contains("GartaVel.Droid.Fragments.FeedBackView"))
                {
                    this.SupportFragmentManager.PopBackStack(entry.Id + 1, Android.Support.V4.App.FragmentManager.PopBackStackInclusive);
                    break;
                }
            }

            //This code is important to finish app when not have more fragments on task
            if (this.SupportFragmentManager.FindFragmentById(Resource.Id.mainContent) is MvxFragment fragmentContainer)
            {
                // On either root screen, back ends the app: the task is removed and the process
                // killed, so nothing below runs.
                if (fragmentContainer.ViewModel?.GetType() == typeof(WatchlistsViewModel) || fragmentContainer.ViewModel?.GetType() == typeof(FeedBackViewModel))
                {
                    FinishAndRemoveTask();
                    Android.OS.Process.KillProcess(Android.OS.Process.MyPid());
                    return;
                }
            }

            if (IsBackPressedEnabled)
            {
                base.OnBackPressed();
                return;
            }

            // Otherwise the last fragment's view model handles back; nothing happens unless it is
            // an MvxFragment whose view model is a BaseViewModel.
            var lastViewPresented = this.SupportFragmentManager.Fragments.LastOrDefault() as MvxFragment;
            (lastViewPresented?.ViewModel as Core.ViewModels.Base.BaseViewModel)?.BackCommand?.Execute();
		}
		#region Backgrounding support
		protected override void OnDestroy()
		{
			// The binding made in OnCreate is released, so a recreated activity does not add another.
			ApplicationContext.UnbindService(_backgroundServiceConnection);
			base.OnDestroy();
		}

		/// <summary>
		/// Binds through the application context with AutoCreate, which creates the service if
		/// needed; OnDestroy unbinds with the same context and the connection stored here.
		/// </summary>
		private void RunBackgroundService()
		{
			_backgroundServiceConnection = new BackgroundServiceConnection();
			var backgroundService = new Intent(this, typeof(BackgroundService));
			ApplicationContext.BindService(backgroundService, _backgroundServiceConnection, Bind.AutoCreate);
		}
		#endregion
	}
}
