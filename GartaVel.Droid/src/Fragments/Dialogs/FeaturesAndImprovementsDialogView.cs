/*
 * Popup fragment in the dialog frame for FeaturesAndImprovementsDialogViewModel, kept off the back
 * stack. It finds the popup container when the view is created and subscribes to its clicks while
 * the fragment is started. When the container is tapped, it hides the soft keyboard.
 */
using System;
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

    [Register("GartaVel.Droid.Fragments.FeaturesAndImprovementsDialogView")]
    public class FeaturesAndImprovementsDialogView : BaseFragment<FeaturesAndImprovementsDialogViewModel>
    {
        private Android.Support.Constraints.ConstraintLayout _popupContainer;

        protected override int FragmentId => Resource.Layout.FeaturesAndImprovementsDialog;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            // Looked up before base.OnViewCreated; OnViewCreated follows OnCreateView, so the
            // bound layout already exists here.
            _popupContainer = view.FindViewById<Android.Support.Constraints.ConstraintLayout>(Resource.Id.popupContainer);
            base.OnViewCreated(view, savedInstanceState);
        }

        public override void OnStart()
        {
            base.OnStart();
            // Paired with the removal in OnStop so that each start/stop cycle leaves exactly one
            // handler attached.
            _popupContainer.Click += OnPopupContainerClick;
        }

        public override void OnStop()
        {
            base.OnStop();
            _popupContainer.Click -= OnPopupContainerClick;
        }

        private void OnPopupContainerClick(object sender, EventArgs e)
        {
            (ParentActivity as Activities.MainActivity).HideSoftKeyboard();
        }

        /// <summary>
        /// Empty: the one view this fragment uses is found in OnViewCreated instead.
        /// </summary>
        protected override void InitComponents(View view, Bundle savedInstanceState)
        {
        }
    }
}
