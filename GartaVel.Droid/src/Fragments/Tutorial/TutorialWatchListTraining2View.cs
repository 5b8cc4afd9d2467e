/*
 * Tutorial screen that lists the view model's WatchlistItemModels twice, in two RecyclerViews,
 * each with its own WatchListTraininigViewAdapter built with a different flag. InitComponents
 * configures both lists, then creates the adapters, then binds both adapters' ItemsSource to the
 * same collection. OnViewCreated afterwards enables back handling, so the back button runs the
 * view model's BackCommand.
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
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using GartaVel.Core.ViewModels.Main;
using GartaVel.Core.ViewModels.Tutorial;
using GartaVel.Droid.Fragments.Base;
using GartaVel.Core.Models;
using GartaVel.Droid.Adapters;
using GartaVel.Droid.Extensions;
namespace GartaVel.Droid.Fragments.Tutorial
{
    /// <summary>
    /// Replaces the content frame of the MainViewModel activity with slide animations and stays off
    /// the back stack.
    /// </summary>
    [MvxFragmentPresentation(
        typeof(MainViewModel),
        Resource.Id.ContentFrame,
        AddToBackStack = false,
        ExitAnimation = Resource.Animation.slide_from_bottom_anim,
        EnterAnimation = Resource.Animation.slide_to_bottom_anim,
        PopBackStackImmediateFlag = MvxPopBackStack.Inclusive)]
    
    [Register("GartaVel.Droid.Fragments.Tutorial.TutorialWatchListTraining2View")]
    public class TutorialWatchListTraining2View : BaseFragment<TutorialWatchListTraining2ViewModel>
    {
        private RecyclerView _recyclerViewCovered;
        private WatchListTraininigViewAdapter _adapterCovered;
        private RecyclerView _recyclerViewCovering;
        private WatchListTraininigViewAdapter _adapterCovering;

        protected override int FragmentId => Resource.Layout.TutorialWatchListTraining2View;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Overrides the false set earlier in BaseFragment.OnCreateView, so back presses reach
            // this screen's BackCommand.
            IsBackPressedEnabled = true;
        }

        protected override void InitComponents(View view, Bundle savedInstanceState)
        {
            _recyclerViewCovered = view.FindViewById<RecyclerView>(Resource.Id.recyclerViewCovered);
            // Fixed size lets the list skip re-measuring itself when items change; up to 40
            // off-screen item views are kept without rebinding.
            _recyclerViewCovered.HasFixedSize = true;
            _recyclerViewCovered.SetItemViewCacheSize(40);
            _recyclerViewCovered.DrawingCacheEnabled = true;
            _recyclerViewCovered.DrawingCacheQuality = DrawingCacheQuality.Low;

            // Each list gets its own layout manager, since a LinearLayoutManager can be attached
            // to only one RecyclerView.
            var layoutManager = new LinearLayoutManager(Activity);
            _recyclerViewCovered.SetLayoutManager(layoutManager);

            _recyclerViewCovering = view.FindViewById<RecyclerView>(Resource.Id.recyclerViewCovering);
            _recyclerViewCovering.HasFixedSize = true;
            _recyclerViewCovering.SetItemViewCacheSize(40);
            _recyclerViewCovering.DrawingCacheEnabled = true;
            _recyclerViewCovering.DrawingCacheQuality = DrawingCacheQuality.Low;

            var layoutManager2 = new LinearLayoutManager(Activity);
            _recyclerViewCovering.SetLayoutManager(layoutManager2);

            // Adapters are created before SetBinding because the binding set targets these adapter
            // instances.
            InitAdapters();
            SetBinding();
        }

        private void InitAdapters()
        {
            _adapterCovered = new WatchListTraininigViewAdapter(false, _recyclerViewCovered);
            _recyclerViewCovered.SetAdapter(_adapterCovered);

            // Both adapters take the same arguments apart from the flag, which is false for the
            // covered list and true for the covering list.
            _adapterCovering = new WatchListTraininigViewAdapter(true, _recyclerViewCovering);
            _recyclerViewCovering.SetAdapter(_adapterCovering);
        }

        private void SetBinding()
        {
            var set = this.CreateBindingSet<TutorialWatchListTraining2View, TutorialWatchListTraining2ViewModel>();
            set.Bind(_adapterCovered).For(v => v.ItemsSource).To(vm => vm.WatchlistItemModels);
            // Both lists read one collection, so they show the same items, each through its own
            // adapter.
            set.Bind(_adapterCovering).For(v => v.ItemsSource).To(vm => vm.WatchlistItemModels);
            set.Apply();
        }
    }
}
