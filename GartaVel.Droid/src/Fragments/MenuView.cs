/*
 * Side menu fragment shown in the navigation frame. It inflates its layout with MvvmCross binding,
 * sets a bundled font on the title and handles taps on the menu list. A tap runs the item's own
 * command, first closing the drawer when the item asks for it.
 */
namespace GartaVel.Droid.Fragments
{
    using System.Threading.Tasks;
    using Android.OS;
    using Android.Runtime;
    using Android.Support.V7.Widget;
    using Android.Views;
    using Android.Widget;
    using GartaVel.Core.ViewModels;
    using GartaVel.Core.ViewModels.Main;
    using GartaVel.Droid.Activities;
    using GartaVel.Droid.Fragments.Base;
    using MvvmCross.Platforms.Android.Presenters.Attributes;
    using MvvmCross.Platforms.Android.Binding.BindingContext;
    using MvvmCross.Droid.Support.V7.RecyclerView;
    using MvvmCross.Commands;
    using GartaVel.Core.Models;
    using System;
    using Android.Graphics;

    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.navigation_frame)]
    public class MenuView : BaseFragment<MenuViewModel>
    {
        #region Protected Properties

        protected override int FragmentId
        {
            get
            {
                return Resource.Layout.fragment_menu_view;
            }
        }

        MvxRecyclerView _menuRecyclerView;
        TextView _txtGartaVel;

        #endregion

        #region Public Methods

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            // The returned view is the one made by BindingInflate, and the recycler and title
            // fields are read from it.
            var menuView = this.BindingInflate(Resource.Layout.fragment_menu_view, null);
            _menuRecyclerView = menuView.FindViewById<MvxRecyclerView>(Resource.Id.menuRecyclerView);
            _txtGartaVel = menuView.FindViewById<TextView>(Resource.Id.txtGartaVel);
            _txtGartaVel.Typeface = Typeface.CreateFromAsset(Android.App.Application.Context.Assets, "fonts/Gilroy_Bold.ttf");
            InitMenuRecycler();
            return menuView;
        }

        #endregion

        #region Private Methods

        private void InitMenuRecycler()
        {
            _menuRecyclerView.ItemClick = new MvxAsyncCommand<Core.Models.MenuItem>(async (model) =>
            {
                // Taps are ignored when the item has no command or the activity is finishing.
                if(model.ClickCommand == null || ParentActivity.IsFinishing)
                {
                    return;
                }

                if (model.IsNecessaryToCloseMenuOnExecute)
                {
                    ((MainActivity)this.Activity).DrawerLayout.CloseDrawers();
                    // Waits 250 ms after closing the drawers before running the command, so it
                    // starts once the drawer has had time to close.
                    await Task.Delay(TimeSpan.FromMilliseconds(250));
                }

                await model.ClickCommand?.ExecuteAsync();
            });
        }

        /// <summary>
        /// Left empty because the views are found in OnCreateView instead.
        /// </summary>
        protected override void InitComponents(View view, Bundle savedInstanceState)
        {
        }
        #endregion
    }
}
