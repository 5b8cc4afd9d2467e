/*
 * Click listener that runs a single action on each click, ignores the clicked view, and does
 * nothing if the action is null.
 */
using System;
using Android.Views;
using Java.Lang;
using Object = Java.Lang.Object;

namespace GartaVel.Droid.Listeners
{
    public class ClickListener : Object, View.IOnClickListener
    {
        private Action _command;

        public ClickListener(Action command)
        {
            _command = command;
        }

        public void OnClick(View v)
        {
            _command?.Invoke();
        }
    }
}
