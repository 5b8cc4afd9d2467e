/*
 * A tutorial step drawn as two lists over the same watchlist rows, both fed from the view model's
 * WatchlistItemModels. One adapter is built in covered mode and one in covering mode, chosen by
 * the bool passed to its constructor. It opens in the main content frame without a back stack
 * entry.
 */
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using GartaVel.Core.ViewModels.Main;
using GartaVel.Core.ViewModels.Tutorial;
using GartaVel.Droid.Fragments.Base;
using GartaVel.Droid.Adapters;

namespace GartaVel.Droid.Fragments.Tutorial
{
    /// <summary>
    /// First watchlist step: the same rows twice, the covering list showing only the row the step
    /// points at above the other rows.
    /// </summary>
    [MvxFragmentPresentation(
        typeof(MainViewModel),
        Resource.Id.ContentFrame,
        AddToBackStack = false,
        ExitAnimation = Resource.Animation.slide_from_bottom_anim,
        EnterAnimation = Resource.Animation.slide_to_bottom_anim,
        PopBackStackImmediateFlag = MvxPopBackStack.Inclusive)]

    [Register("GartaVel.Droid.Fragments.Tutorial.TutorialWatchListTraining1View")]
    public class TutorialWatchListTraining1View : BaseFragment<TutorialWatchListTraining1ViewModel>
    {
        /// <summary>
        /// List and adapter in plain mode, built with false.
        /// </summary>
        private RecyclerView _recyclerViewCovered;
        private WatchListTraininigCoveringViewAdapter _adapterCovered;
        /// <summary>
        /// List and adapter in covering mode, built with true and bound to the same items.
        /// </summary>
        private RecyclerView _recyclerViewCovering;
        private WatchListTraininigCoveringViewAdapter _adapterCovering;

        protected override int FragmentId => Resource.Layout.TutorialWatchListTraining1View;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            IsBackPressedEnabled = true;
        }

        protected override void InitComponents(View view, Bundle savedInstanceState)
        {
            _recyclerViewCovered = view.FindViewById<RecyclerView>(Resource.Id.recyclerViewCovered);
            // Each list gets its own LinearLayoutManager, since RecyclerView does not accept a
            // manager already attached to another list.
            _recyclerViewCovered.SetLayoutManager(new LinearLayoutManager(Activity));

            _recyclerViewCovering = view.FindViewById<RecyclerView>(Resource.Id.recyclerViewCovering);
            _recyclerViewCovering.SetLayoutManager(new LinearLayoutManager(Activity));

            // Each adapter is given its RecyclerView as well as the mode flag.
            _adapterCovered = new WatchListTraininigCoveringViewAdapter(false, _recyclerViewCovered);
            _recyclerViewCovered.SetAdapter(_adapterCovered);

            _adapterCovering = new WatchListTraininigCoveringViewAdapter(true, _recyclerViewCovering);
            _recyclerViewCovering.SetAdapter(_adapterCovering);

            var set = this.CreateBindingSet<TutorialWatchListTraining1View, TutorialWatchListTraining1ViewModel>();
            // Both bindings point at the same collection, so a change in the view model reaches
            // both lists alike.
            set.Bind(_adapterCovered).For(v => v.ItemsSource).To(vm => vm.WatchlistItemModels);
            set.Bind(_adapterCovering).For(v => v.ItemsSource).To(vm => vm.WatchlistItemModels);
            set.Apply();
        }
    }
}
