/*
 * Popup fragment with no view logic of its own. It shows the PopupRateView layout in the dialog
 * frame with popup animations and is kept off the back stack. BindingInflate binds that layout to
 * FeedBackDialogViewModel, and InitComponents adds nothing.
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
using MvvmCross.Platforms.Android.Presenters.Attributes;
using GartaVel.Core.ViewModels.Main;
using GartaVel.Core.ViewModels.Dialogs;
using GartaVel.Droid.Fragments.Base;

namespace GartaVel.Droid.Fragments.Dialogs
{
    [MvxFragmentPresentation(
        typeof(MainViewModel),
        Resource.Id.DialogFrame,
        AddToBackStack = false,
        ExitAnimation = Resource.Animation.popup_hide_effect,
        EnterAnimation = Resource.Animation.popup_show_effect,
        PopBackStackImmediateFlag = MvxPopBackStack.Inclusive)]

    [Register("GartaVel.Droid.Fragments.FeedBackDialogView")]
    public class FeedBackDialogView : BaseFragment<FeedBackDialogViewModel>
    {
        /// <summary>
        /// Shares the PopupRateView layout with the enjoying and Google Play rating popups; here it
        /// is bound to FeedBackDialogViewModel.
        /// </summary>
        protected override int FragmentId => Resource.Layout.PopupRateView;

        protected override void InitComponents(View view, Bundle savedInstanceState)
        {
        }
    }
}
