/*
 * Wires the watchlists RecyclerView to WatchlistsViewModel. The adapter is bound to the rows and
 * row clicks, a scroll listener asks the view model for more rows, and two touch helpers give
 * swiping and dragging. OnViewCreated builds the adapter, binding and helpers; OnResume and
 * OnPause hook and unhook the scroll and menu handlers. A drop after a drag runs the reorder
 * command.
 */
namespace GartaVel.Droid.Fragments
{
    using System;
    using Android.OS;
    using Android.Runtime;
    using Android.Support.V7.Widget;
    using Android.Support.V7.Widget.Helper;
    using Android.Views;
    using Android.Widget;
    using GartaVel.Core.ViewModels;
    using GartaVel.Core.ViewModels.Main;
    using GartaVel.Droid.Activities;
    using GartaVel.Droid.Adapters;
    using GartaVel.Droid.Fragments.Base;
    using GartaVel.Droid.Helpers;
    using GartaVel.Droid.Interfaces;
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Platforms.Android.Presenters.Attributes;

    /// <summary>
    /// The main screen. Its back stack entry carries the name MainActivity's back handling looks
    /// for. A swiped row shows its edit and delete buttons; a long press on a row's handle drags
    /// the row to a new place.
    /// </summary>
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    [Register("GartaVel.Droid.Fragments.WatchlistsView")]
    public class WatchlistsView : BaseFragment<WatchlistsViewModel>, IOnDragStartListener
    {
        #region Android LifeCycle

        /// <summary>
        /// The adapter must exist before the binding set targets it and the touch helpers wrap it.
        /// </summary>
        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            IsBackPressedEnabled = true;

            InitAdapter();
            SetBinding();
            AttachSwipe();
            AttachDrag();
        }

        /// <summary>
        /// An order the server did not take is sent again whenever the screen comes back.
        /// </summary>
        public override void OnResume()
        {
            base.OnResume();
            // Added here and removed in OnPause, so each resume adds one of each handler and none
            // fire while paused.
            _onScrollListener.LoadMoreEvent += OnScrollListener_LoadMoreEvent;
            _viewMenu.Click += OnMenuClick;
            // Runs on every resume, including the first one after the view is created.
            ViewModel.PerformReorderWatchlistsCommand.Execute();
        }

        public override void OnPause()
        {
            base.OnPause();
            _onScrollListener.LoadMoreEvent -= OnScrollListener_LoadMoreEvent;
            _viewMenu.Click -= OnMenuClick;
        }

        #endregion

        #region Private Methods

        protected override void InitComponents(View view, Bundle savedInstanceState)
        {
            _viewMenu = view.FindViewById<View>(Resource.Id.viewMenu);
            // Gives screen readers a label for the menu view.
            SetContentDescription(_viewMenu, "Open sidebar menu");
            _progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressLoadMore);
            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recyclerView);

            // The scroll listener is built with the same manager the list uses.
            var layoutManager = new LinearLayoutManager(Activity);
            _onScrollListener = new RecyclerViewOnScrollListener(layoutManager);
            _recyclerView.AddOnScrollListener(_onScrollListener);
            _recyclerView.SetLayoutManager(layoutManager);
        }

        private void InitAdapter()
        {
            _adapter = new WatchlistAdapter(_recyclerView, this);
            // Turns on the row handles; DragHelper ignores long presses, so a drag starts only
            // through OnStartDrag.
            _adapter.IsDragControlEnabled = true;
            _recyclerView.SetAdapter(_adapter);
        }

        private void SetBinding()
        {
            var set = this.CreateBindingSet<WatchlistsView, WatchlistsViewModel>();
            set.Bind(_adapter).For(v => v.ItemsSource).To(vm => vm.WatchlistItemModels);
            // A tapped row is passed to SelectedItemCommand.
            set.Bind(_adapter).For(v => v.ItemClick).To(vm => vm.SelectedItemCommand);
            set.Apply();
        }

        private void AttachSwipe()
        {
            // Swiping and dragging use separate ItemTouchHelpers; DragHelper turns swiping off, so
            // this helper with SwipeHelper handles the swipe.
            var itemTouchHelper = new ItemTouchHelper(new SwipeHelper(_adapter));
            itemTouchHelper.AttachToRecyclerView(_recyclerView);
        }

        private void AttachDrag()
        {
            // Kept in a field because OnStartDrag needs it; the drop callback runs the reorder
            // command only after a drag that moved a row.
            _dragTouchHelper = new ItemTouchHelper(new DragHelper(_adapter, () => ViewModel.ReorderWatchlistsCommand.Execute()));
            _dragTouchHelper.AttachToRecyclerView(_recyclerView);
        }

        public void OnStartDrag(RecyclerView.ViewHolder viewHolder)
        {
            // The adapter was built with this fragment as its listener and calls this from a row's
            // handle.
            _dragTouchHelper.StartDrag(viewHolder);
        }

        /// <summary>
        /// One page request at a time, as on the alerts screen.
        /// </summary>
        private async void OnScrollListener_LoadMoreEvent(RecyclerView sender, int indexLastItem)
        {
            // A load already running drops this event rather than queueing it.
            if (_isLoad)
            {
                return;
            }

            _isLoad = true;
            _progressBar.Visibility = ViewStates.Visible;
            // _isLoad clears only after the await, so scroll events during the request are
            // dropped.
            await ViewModel.LoadMore(indexLastItem);
            _isLoad = false;
            _progressBar.Visibility = ViewStates.Gone;
        }

        private void OnMenuClick(object sender, EventArgs e)
        {
            // The keyboard is hidden before the drawer opens; the cast means this view must be
            // hosted by MainActivity.
            HideKeyboard();
            ((MainActivity)ParentActivity).DrawerLayout.OpenDrawer(Android.Support.V4.View.GravityCompat.Start);
        }

        #endregion

        #region Protected Properties

        protected override int FragmentId => Resource.Layout.fragment_watchlists_view;

        #endregion

        #region Private Variables

        RecyclerView _recyclerView;
        ProgressBar _progressBar;
        View _viewMenu;
        WatchlistAdapter _adapter;
        RecyclerViewOnScrollListener _onScrollListener;
        ItemTouchHelper _dragTouchHelper;
        /// <summary>
        /// Set while a page load is awaited.
        /// </summary>
        bool _isLoad;

        #endregion
    }
}
