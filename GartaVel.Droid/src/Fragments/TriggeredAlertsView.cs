/*
 * Lists triggered alerts in a vertical RecyclerView whose adapter is bound to the view model's
 * TriggeredAlerts. When the adapter's scroll listener reports a change, the view model's command
 * for marking read alerts is run. Swipe gestures on rows go through an ItemTouchHelper built
 * around a SwipeHelper for the same adapter. OnViewCreated creates the adapter first, because both
 * the binding and the swipe setup use it.
 */
using Android.Support.V7.Widget.Helper;
using Android.Support.V7.Widget;
using Android.Views;
using GartaVel.Core.ViewModels;
using GartaVel.Droid.Activities;
using GartaVel.Droid.Adapters;
using GartaVel.Droid.Fragments.Base;
using GartaVel.Droid.Helpers;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.ViewModels;
using System.Collections.Generic;

namespace GartaVel.Droid.Fragments
{
    [MvxFragmentPresentation(typeof(Core.ViewModels.Main.MainViewModel), Resource.Id.page_container, false)]
    [Android.Runtime.Register("GartaVel.Droid.Fragments.TriggeredAlertsView")]
    public class TriggeredAlertsView : BaseFragment<TriggeredAlertsViewModel>
    {
        protected override int FragmentId => Resource.Layout.fragment_triggered_alerts;

        private RecyclerView _recyclerView;
        private TriggeredAlertAdapter _adapter;

        public override void OnViewCreated(View view, Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            InitAdapter();
            SetBinding();
            AttachSwipe();
        }

        protected override void InitComponents(View view, Android.OS.Bundle savedInstanceState)
        {
            _recyclerView = view.FindViewById<RecyclerView>(Resource.Id.recycler);
            SetContentDescription(_recyclerView, "List of triggered alerts");
            if (_recyclerView != null)
            {
                // Tells the list that its own size does not depend on its contents, so content
                // changes do not force a new layout of the whole view.
                _recyclerView.HasFixedSize = true;
                // Keeps up to 40 off-screen rows ready to show again without rebinding.
                _recyclerView.SetItemViewCacheSize(40);
                _recyclerView.DrawingCacheEnabled = true;
                _recyclerView.DrawingCacheQuality = DrawingCacheQuality.Low;
                // A LinearLayoutManager lays the alerts out as a single vertical list.
                _recyclerView.SetLayoutManager(new LinearLayoutManager(ParentActivity));
            }
            View btn_back = view.FindViewById<View>(Resource.Id.back_pannelbanner);
            SetContentDescription(btn_back, "Go to watchlists");
        }

        private void SetBinding()
        {
            var set = this.CreateBindingSet<TriggeredAlertsView, TriggeredAlertsViewModel>();

            set.Bind(_adapter).For(v => v.ItemsSource).To(vm => vm.TriggeredAlerts);
            set.Apply();
        }

        private void InitAdapter()
        {
            _adapter = new TriggeredAlertAdapter(_recyclerView);
            _recyclerView.SetAdapter(_adapter);
            // Removing the handler before adding it keeps at most one subscription of this handler
            // on the listener.
            _adapter.ScrollListener.ScrollChanged -= ScrollListener_ScrollChanged;
            _adapter.ScrollListener.ScrollChanged += ScrollListener_ScrollChanged;
        }

        private void ScrollListener_ScrollChanged()
        {
            // The command is started without being awaited, so the scroll callback returns at once
            // and its result is not observed here.
            ViewModel.MarkReadedAlertsAsyncCommand.ExecuteAsync(null);
        }

        private void AttachSwipe()
        {
            // ItemTouchHelper handles the swipe gestures through the SwipeHelper callback, and
            // attaching it links those gestures to this list.
            SwipeHelper swipeHelper = new SwipeHelper(_adapter);
            ItemTouchHelper itemTouchHelper = new ItemTouchHelper(swipeHelper);
            itemTouchHelper.AttachToRecyclerView(_recyclerView);
        }
    }
}
