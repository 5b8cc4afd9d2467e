/*
 * Debounces autocomplete filtering. Each text change cancels the pending filter request and posts
 * a new one 300 ms later on a Handler, so only the last text typed within that window is filtered.
 * The text travels inside the message after being wrapped by ToJavaObject. InputSearchHandler
 * unwraps it and calls FilterText, which runs the base filtering that the override skipped.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Android.Content.Res;
using ObjectExtensions = GartaVel.Droid.Extensions.ObjectExtensions;

namespace GartaVel.Droid.CustomViews
{
    public class DelayAutoCompleteTextView : AutoCompleteTextView
    {
        private const int MESSAGE_TEXT_CHANGED = 100;
        private const int DEFAULT_AUTOCOMPLETE_DELAY = 300;
        /// <summary>
        /// Created in every constructor, including the JNI one, so PerformFiltering never finds it
        /// unset; the no-argument Handler constructor binds it to the looper of the thread that
        /// creates the view.
        /// </summary>
        private readonly InputSearchHandler _searchHandler;

        public DelayAutoCompleteTextView(Context context) : base(context)
        {
            _searchHandler = new InputSearchHandler(this);
        }

        public DelayAutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _searchHandler = new InputSearchHandler(this);
        }

        public DelayAutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            _searchHandler = new InputSearchHandler(this);
        }

        public DelayAutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            _searchHandler = new InputSearchHandler(this);
        }

        public DelayAutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes, Resources.Theme popupTheme) : base(context, attrs, defStyleAttr, defStyleRes, popupTheme)
        {
            _searchHandler = new InputSearchHandler(this);
        }

        protected DelayAutoCompleteTextView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            _searchHandler = new InputSearchHandler(this);
        }

        protected override void PerformFiltering(ICharSequence text, int keyCode)
        {
            // Dropping the queued message first is what restarts the delay: typing a, b and c 100
            // ms apart leaves only the message carrying "abc", which fires 300 ms after the c.
            _searchHandler.RemoveMessages(MESSAGE_TEXT_CHANGED);
            _searchHandler.SendMessageDelayed(_searchHandler.ObtainMessage(MESSAGE_TEXT_CHANGED, ObjectExtensions.ToJavaObject(text)), DEFAULT_AUTOCOMPLETE_DELAY);
        }

        public void FilterText(ICharSequence text, int keyCode)
        {
            base.PerformFiltering(text, keyCode);
        }
    }

    public class InputSearchHandler : Handler
    {
        private readonly DelayAutoCompleteTextView _autoCompleteTextView;

        public InputSearchHandler(DelayAutoCompleteTextView autoCompleteTextView)
        {
            _autoCompleteTextView = autoCompleteTextView;
        }

        public override void HandleMessage(Message message)
        {
            // ToNetObject disposes the wrapper after reading it, so each message's text is
            // unwrapped once; null text was posted as a null Obj and comes back as null.
            _autoCompleteTextView.FilterText(ObjectExtensions.ToNetObject<ICharSequence>(message.Obj), message.Arg1);
        }
    }
}
