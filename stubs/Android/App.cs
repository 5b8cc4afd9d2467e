// Stand-in for Android.App: activities with their lifecycle (which the device drives through the
// Perform* calls), the application context, bound services, and dialogs, which are recorded while
// they show.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public string Name { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public Content.PM.LaunchMode LaunchMode { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; set; }
    }

    public abstract class Service : Context
    {
        public virtual void OnCreate() { }
        public abstract IBinder OnBind(Intent intent);
    }

    public class Activity : Context
    {
        private View _contentView;

        /// <summary>
        /// Raised when the activity finishes, for the device to end it.
        /// </summary>
        public static event Action<Activity> Finished;

        public Window Window { get; } = new Window();
        public bool IsFinishing { get; private set; }
        public View CurrentFocus => View.FocusedView;
        public View ContentView => _contentView;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }

        public virtual void OnBackPressed() => Finish();

        public void PerformCreate(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
            Dispatched(HostState.Created);
        }

        public void PerformStart()
        {
            OnStart();
            Dispatched(HostState.Started);
        }

        public void PerformResume()
        {
            OnResume();
            Dispatched(HostState.Resumed);
        }

        public void PerformPause()
        {
            Dispatched(HostState.Started);
            OnPause();
        }

        public void PerformStop()
        {
            Dispatched(HostState.Created);
            OnStop();
        }

        public void PerformDestroy()
        {
            Dispatched(HostState.Destroyed);
            OnDestroy();
        }

        internal virtual void Dispatched(HostState state) { }

        public virtual void SetContentView(int layoutResID) => SetContentView(LayoutInflater.From(this).Inflate(layoutResID, null));

        public virtual void SetContentView(View view)
        {
            View.WindowRoots.Remove(_contentView);
            View.WindowRoots.Add(_contentView = view);
        }

        public T FindViewById<T>(int id) where T : View => _contentView?.FindViewById<T>(id);

        public void Finish()
        {
            IsFinishing = true;
            Finished?.Invoke(this);
        }

        /// <summary>
        /// In this stub this only finishes the activity, like Finish; Android also removes the
        /// activity's task from the recent-tasks list.
        /// </summary>
        public void FinishAndRemoveTask() => Finish();
    }

    internal enum HostState
    {
        Destroyed,
        Created,
        Started,
        Resumed
    }

    public class Dialog : Java.Lang.Object
    {
        /// <summary>
        /// The dialogs showing now, oldest first.
        /// </summary>
        public static List<Dialog> Showing { get; } = new List<Dialog>();

        public event EventHandler CancelEvent;
        public event EventHandler DismissEvent;

        public bool IsShowing => Showing.Contains(this);

        public virtual void Show()
        {
            if (!IsShowing)
                Showing.Add(this);
        }

        public void Cancel()
        {
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        public void Dismiss()
        {
            if (Showing.Remove(this))
                DismissEvent?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Its buttons call their handler and then dismiss the dialog, unless the app gave a button a
    /// click listener of its own.
    /// </summary>
    public class AlertDialog : Dialog
    {
        private readonly Dictionary<int, Button> _buttons = new Dictionary<int, Button>();

        private AlertDialog() { }

        public string Title { get; private set; }
        public string Message { get; private set; }
        public View View { get; private set; }
        public IEnumerable<Button> Buttons => _buttons.Values;

        /// <summary>
        /// Here a button exists as soon as the builder adds it, before the dialog shows; on Android
        /// GetButton gives null until the dialog has been shown.
        /// </summary>
        public Button GetButton(int whichButton) => _buttons.TryGetValue(whichButton, out var button) ? button : null;

        public class Builder : Java.Lang.Object
        {
            private readonly Context _context;
            private readonly AlertDialog _dialog = new AlertDialog();

            public Builder(Context context) => _context = context;

            public Builder SetTitle(string title)
            {
                _dialog.Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                _dialog.Message = message;
                return this;
            }

            public Builder SetView(View view)
            {
                _dialog.View = view;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton((int)DialogButtonType.Positive, text, handler);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => SetButton((int)DialogButtonType.Negative, text, handler);

            /// <summary>
            /// Create and Show both hand back the one dialog this builder holds, so calling them
            /// again on the same builder gives that same dialog; Android's builder makes a new
            /// dialog each time.
            /// </summary>
            public AlertDialog Create() => _dialog;

            public AlertDialog Show()
            {
                _dialog.Show();
                return _dialog;
            }

            private Builder SetButton(int which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                var button = new Button(_context) { Text = text };
                button.SetOnClickListener(new ButtonListener(_dialog, which, handler));
                _dialog._buttons[which] = button;
                return this;
            }
        }

        private class ButtonListener : Java.Lang.Object, View.IOnClickListener
        {
            private readonly AlertDialog _dialog;
            private readonly int _which;
            private readonly EventHandler<DialogClickEventArgs> _handler;

            public ButtonListener(AlertDialog dialog, int which, EventHandler<DialogClickEventArgs> handler)
            {
                _dialog = dialog;
                _which = which;
                _handler = handler;
            }

            public void OnClick(View v)
            {
                _handler?.Invoke(_dialog, new DialogClickEventArgs(_which));
                _dialog.Dismiss();
            }
        }
    }
}
