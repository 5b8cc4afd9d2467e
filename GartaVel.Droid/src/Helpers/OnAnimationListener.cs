/*
 * Animator listener that hides a view when an animation ends and then runs an optional callback
 * with that animator; cancel, repeat and start events are ignored.
 */
using System;
using Android.Animation;
using Android.Views;
using Java.Lang;
using Object = Java.Lang.Object;

namespace GartaVel.Droid.Helpers
{
    public class OnAnimationListener : Object, Android.Animation.Animator.IAnimatorListener
    {
        private View View;
        private Action<Animator> BaseFunction;

        public OnAnimationListener(View view, Action<Animator> baseFunction)
        {
            View = view;
            BaseFunction = baseFunction;
        }

        public void OnAnimationEnd(Animator animation)
        {
            // The view is set to Gone before the callback runs, so the callback already sees it
            // hidden and removed from layout.
            View.Visibility = ViewStates.Gone;

            BaseFunction?.Invoke(animation);
        }

        public void OnAnimationCancel(Animator animation){}
        public void OnAnimationRepeat(Animator animation){}
        public void OnAnimationStart(Animator animation){}
	}
}
