/*
 * Shows a list of alert details in a RecyclerView bound to AlertDetailsViewModel, with swipe
 * gestures, a sort menu and paging. After the view is created, InitAdapter, SetBinding,
 * AttachSwipe and SetFilterDropDown run in that order on fields found in InitComponents. Scrolling
 * raises the scroll listener's load-more event, which asks the view model for more items while a
 * progress bar shows. The sort menu runs one of four view model commands, and the view model can
 * ask the list to jump to its top through a bound interaction.
 */
namespace GartaVel.Droid.Fragments
{
    using System;
    using Android.App;
    using Android.Content.Res;
    using Android.OS;
    using Android.Support.V7.Widget;
    using Android.Support.V7.Widget.Helper;
    using Android.Views;
    using Android.Widget;
    using GartaVel.Core.Interactions;
    using GartaVel.Core.ViewModels;
    using GartaVel.Core.ViewModels.Main;
    using GartaVel.Droid.Activities;
    using GartaVel.Droid.Adapters;
    using GartaVel.Droid.Fragments.Base;
    using GartaVel.Droid.Helpers;
    using MvvmCross.Binding.BindingContext;
    using MvvmCross.Platforms.Android.Presenters.Attributes;
    using PlatformRecyclerView = Android.Support.V7.Widget;

    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, true)]
    public class AlertDetailsView : BaseFragment<AlertDetailsViewModel>
    {
        #region Android LifeCycle

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
   
            // The order matters: the adapter must exist before SetBinding binds it and AttachSwipe
            // wraps it. Both steps rely on _recyclerView and _viewSortAlertItems having been found
            // in InitComponents.
            InitAdapter();
            SetBinding();
            AttachSwipe();
            SetFilterDropDown();
        }

        #endregion

        #region Private Methods

        protected override void InitComponents(View view, Bundle savedInstanceState)
        {
            _viewSortAlertItems = view.FindViewById<View>(Resource.Id.viewSortAlertItems);          
            _recyclerView = view.FindViewById<PlatformRecyclerView.RecyclerView>(Resource.Id.recyclerView);
            _progressBar = view.FindViewById<ProgressBar>(Resource.Id.progressLoadMore);

            // Every setting below is skipped when the layout lacks recyclerView, but InitAdapter
            // and AttachSwipe later use the field without a check.
            if (_recyclerView != null)
            {
                _recyclerView.HasFixedSize = true;
                // Keeps up to 40 off-screen item views before they go to the shared recycled pool.
                _recyclerView.SetItemViewCacheSize(40);
                _recyclerView.DrawingCacheEnabled = true;
                _recyclerView.DrawingCacheQuality = Android.Views.DrawingCacheQuality.Low;
                var layoutManager = new LinearLayoutManager(Activity);
                // The listener gets the same layout manager the list uses; its load-more event is
                // only hooked up in OnResume.
                _onScrollListener = new RecyclerViewOnScrollListener(layoutManager);
                _recyclerView.AddOnScrollListener(_onScrollListener);
                _recyclerView.SetLayoutManager(layoutManager);
            }
        }

        private async void OnScrollListener_LoadMoreEvent(PlatformRecyclerView.RecyclerView sender, int indexLastItem)
        {
            // _isLoad lets only one load run at a time, and load-more events that arrive while a
            // load is awaited are dropped. For example, three quick scroll events start a single
            // LoadMore call.
            if (_isLoad)
            {
                return;
            }
            else
            {
                _isLoad = true;
                _progressBar.Visibility = ViewStates.Visible;
                await ViewModel?.LoadMore(indexLastItem);
                // The flag and the progress bar are reset only after LoadMore completes, so the
                // next scroll event after that can start another page.
                _isLoad = false;
                _progressBar.Visibility = ViewStates.Gone;
            }
        }

        public override void OnResume()
        {
            base.OnResume();
            // Handlers are attached only while the fragment is resumed and are detached in
            // OnPause, so a paused fragment neither loads pages nor opens the menu. A new delegate
            // over the same method compares equal, so the removal in OnPause finds it.
            _onScrollListener.LoadMoreEvent += new RecyclerViewOnScrollListener.LoadMoreEventHandler(OnScrollListener_LoadMoreEvent);
            _viewSortAlertItems.Click += onSortIconClick;
        }

        public override void OnPause()
        {
            base.OnPause();
            _onScrollListener.LoadMoreEvent -= new RecyclerViewOnScrollListener.LoadMoreEventHandler(OnScrollListener_LoadMoreEvent);
            _viewSortAlertItems.Click -= onSortIconClick;
        }
        
        private void SetBinding()
        {
            var bindingSet = this.CreateBindingSet<AlertDetailsView, AlertDetailsViewModel>();
            bindingSet.Bind(_adapter).For(v => v.ItemsSource).To(vm => vm.AlertDetailsItemModels);
            // Two-way, so a selection made in the adapter is written back to the view model's
            // SelectedItem, and a change there updates the adapter.
            bindingSet.Bind(_adapter).For(v => v.SelectedItem).To(vm => vm.SelectedItem).Mode(MvvmCross.Binding.MvxBindingMode.TwoWay);
            // When the binding sets this property, its setter runs and hooks the scroll-to-top
            // handler to the view model's interaction.
            bindingSet.Bind(this).For(v => v.ScrollToTopListInteraction).To(vm => vm.ScrollToTopListInteraction).OneWay();
            bindingSet.Apply();
        }

        private void InitAdapter()
        {
            _adapter = new AlertAdapter(ParentActivity, _recyclerView);
            _recyclerView.SetAdapter(_adapter);
        }

        private void AttachSwipe()
        {
            // SwipeHelper is built over the adapter, and ItemTouchHelper feeds it the list's touch
            // gestures once attached.
            SwipeHelper swipeHelper = new SwipeHelper(_adapter);
            ItemTouchHelper itemTouchHelper = new ItemTouchHelper(swipeHelper);
            itemTouchHelper.AttachToRecyclerView(_recyclerView);
        }

        private void SetFilterDropDown()
        {
            // The popup is anchored to the sort icon, and onSortIconClick shows it.
            this._menuSortAlertItems = new Android.Support.V7.Widget.PopupMenu(this.Context, this._viewSortAlertItems);
            this._menuSortAlertItems.Inflate(Resource.Menu.menu_sort_alert);
            this._menuSortAlertItems.MenuItemClick += OnMenuItemClick;
        }

        private void OnMenuItemClick(object sender, Android.Support.V7.Widget.PopupMenu.MenuItemClickEventArgs e)
        {
            // Each menu item id maps to one view model sort command, which is started without
            // waiting for it. An id that matches none of the four does nothing.
            if (e.Item.ItemId == Resource.Id.action_select_sort_alfabetical)
            {
                this.ViewModel.SortAlphabeticalAlertItemsCommand.ExecuteAsync();
                return;
            }
            if (e.Item.ItemId == Resource.Id.action_select_sort_reverse_alfabetical)
            {
                this.ViewModel.SortReverseAlphabeticalAlertItemsCommand.ExecuteAsync();
                return;
            }
            if (e.Item.ItemId == Resource.Id.action_select_sort_higth_low)
            {
                this.ViewModel.SortHigth_LowVarianceAlertItemsCommand.ExecuteAsync();
                return;
            }
            if (e.Item.ItemId == Resource.Id.action_select_sort_low_higth)
            {
                this.ViewModel.SortLow_HigthVarianceAlertItemsCommand.ExecuteAsync();
                return;
            }
        }

        private void onSortIconClick(object sender, EventArgs e)
        {
            this._menuSortAlertItems.Show();
        }

        void OnScrollToTopListInteraction(object sender, MvvmCross.Base.MvxValueEventArgs<ScrollToTopListInteraction> eventArgs)
        {
            // Answers each request of the bound interaction by jumping to the first item without
            // animation.
            _recyclerView.ScrollToPosition(0);
        }

        #endregion

        #region Protected Properties

        protected override int FragmentId => Resource.Layout.fragment_alert_details_view;

        #endregion

        #region Private Variables

        PlatformRecyclerView.RecyclerView _recyclerView;
        ProgressBar _progressBar;
        AlertAdapter _adapter;
        View _viewSortAlertItems;
        RecyclerViewOnScrollListener _onScrollListener;
        Android.Support.V7.Widget.PopupMenu _menuSortAlertItems;
        bool _isLoad;

        #endregion

        #region Public Properties

        MvvmCross.ViewModels.IMvxInteraction<ScrollToTopListInteraction> _scrollToTopListInteraction;
        public MvvmCross.ViewModels.IMvxInteraction<ScrollToTopListInteraction> ScrollToTopListInteraction
        {
            get => _scrollToTopListInteraction;
            set
            {
                // Unhooks the previous interaction before storing the new one, so after a
                // rebinding only the current interaction can scroll the list.
                if (_scrollToTopListInteraction != null)
                    _scrollToTopListInteraction.Requested -= OnScrollToTopListInteraction;
                _scrollToTopListInteraction = value;
                _scrollToTopListInteraction.Requested += OnScrollToTopListInteraction;
            }
        }

        #endregion
    }
}
