// Stand-in for Android.Views and Android.Views.InputMethods: views keep their state, clicks,
// long clicks and touches call the listeners the app set, and the layout inflater builds the view
// tree from the app's layout XML.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }

    public enum ImportantForAccessibility
    {
        Auto = 0,
        Yes = 1,
        No = 2,
        NoHideDescendants = 4
    }

    public enum DrawingCacheQuality
    {
        Auto = 0,
        Low = 524288,
        High = 1048576
    }

    [Flags]
    public enum GravityFlags
    {
        Start = 8388611
    }

    [Flags]
    public enum SoftInput
    {
        StateAlwaysHidden = 3,
        AdjustResize = 16,
        AdjustPan = 32
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3
    }

    public class MotionEvent : Java.Lang.Object
    {
        private readonly float _x;
        private readonly float _y;

        public MotionEvent(MotionEventActions action, float x = 0, float y = 0)
        {
            Action = action;
            _x = x;
            _y = y;
        }

        public MotionEventActions Action { get; }
        public float GetX() => _x;
        public float GetY() => _y;
    }

    public class PointerIcon : Java.Lang.Object
    {
    }

    public class Window : Java.Lang.Object
    {
        public SoftInput SoftInputMode { get; private set; }

        public void SetSoftInputMode(SoftInput mode) => SoftInputMode = mode;
    }

    public interface IMenuItem
    {
        int ItemId { get; }
    }

    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        public MenuItem(int itemId, string title)
        {
            ItemId = itemId;
            Title = title;
        }

        public int ItemId { get; }
        public string Title { get; }
    }

    [Android.Runtime.Register("android/view/View")]
    public class View : Java.Lang.Object
    {
        public const string AndroidNamespace = "http://schemas.android.com/apk/res/android";

        private IOnClickListener _onClickListener;
        private IOnLongClickListener _onLongClickListener;
        private IOnTouchListener _onTouchListener;
        private ClickDispatcher _clickDispatcher;

        public View(Context context) => Context = context;

        public View(Context context, IAttributeSet attrs) : this(context)
        {
            InflatedAttributes = attrs;
            if (attrs == null)
                return;
            // Only id, visibility, enabled and background are read from the layout; Android
            // applies the other attributes too.
            Id = ResourceTable.App.Resolve(attrs.GetAttributeValue(AndroidNamespace, "id"));
            Visibility = attrs.GetAttributeValue(AndroidNamespace, "visibility") switch
            {
                "gone" => ViewStates.Gone,
                "invisible" => ViewStates.Invisible,
                _ => ViewStates.Visible
            };
            Enabled = attrs.GetAttributeValue(AndroidNamespace, "enabled") != "false";
            var background = ResourceTable.App.Resolve(attrs.GetAttributeValue(AndroidNamespace, "background"));
            if (background != 0)
                Background = new Drawable(ResourceTable.App.GetName(background));
        }

        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }

        public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs) { }

        protected View(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }

        /// <summary>
        /// The view that has the input focus, if any.
        /// </summary>
        public static View FocusedView { get; private set; }

        public Context Context { get; }
        public int Id { get; set; }
        public ViewGroup Parent { get; internal set; }
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public float Alpha { get; set; } = 1;
        public bool Activated { get; set; }
        public bool Focusable { get; set; } = true;
        public string ContentDescription { get; set; }
        public ImportantForAccessibility ImportantForAccessibility { get; set; }
        public bool DrawingCacheEnabled { get; set; }
        public DrawingCacheQuality DrawingCacheQuality { get; set; }
        public PointerIcon PointerIcon { get; set; }
        public Drawable Background { get; set; }
        /// <summary>
        /// A fixed width for every view, laid out or not; on Android it is the measured layout
        /// width, and 0 before layout.
        /// </summary>
        public int Width => 1080;
        /// <summary>
        /// Each view gets its own token, attached or not; Android gives its window's token, and
        /// null while detached.
        /// </summary>
        public IBinder WindowToken { get; } = new Android.OS.Binder();

        /// <summary>
        /// The layout attributes this view was inflated with.
        /// </summary>
        public IAttributeSet InflatedAttributes { get; }

        public bool HasOnLongClickListener => _onLongClickListener != null;

        /// <summary>
        /// The roots of the views on screen: activity content and dialog views.
        /// </summary>
        public static HashSet<View> WindowRoots { get; } = new HashSet<View>();

        public bool IsAttachedToWindow
        {
            get
            {
                var root = this;
                while (root.Parent != null)
                    root = root.Parent;
                return WindowRoots.Contains(root);
            }
        }

        public event EventHandler Click
        {
            add
            {
                if (_clickDispatcher == null || _onClickListener != _clickDispatcher)
                    _onClickListener = _clickDispatcher = new ClickDispatcher();
                _clickDispatcher.Handlers += value;
            }
            remove
            {
                if (_clickDispatcher != null)
                    _clickDispatcher.Handlers -= value;
            }
        }

        public void SetOnClickListener(IOnClickListener l) => _onClickListener = l;
        public void SetOnLongClickListener(IOnLongClickListener l) => _onLongClickListener = l;
        public void SetOnTouchListener(IOnTouchListener l) => _onTouchListener = l;

        /// <summary>
        /// A tap: the touch listener sees it first and may consume it; an enabled view is then
        /// clicked.
        /// </summary>
        public bool PerformClick()
        {
            // On Android PerformClick doesn't pass through the touch listener, and it calls the
            // click listener even on a disabled view.
            if (_onTouchListener != null && (_onTouchListener.OnTouch(this, new MotionEvent(MotionEventActions.Down)) | _onTouchListener.OnTouch(this, new MotionEvent(MotionEventActions.Up))))
                return true;
            if (!Enabled || _onClickListener == null)
                return false;
            _onClickListener.OnClick(this);
            return true;
        }

        public bool PerformLongClick() => Enabled && _onLongClickListener != null && _onLongClickListener.OnLongClick(this);

        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        public virtual View FindViewById(int id) => Id == id && id != 0 ? this : null;

        public bool RequestFocus()
        {
            // Focus is always taken here; on Android a view that is not focusable or not visible
            // is refused and false comes back.
            FocusedView = this;
            return true;
        }

        public void ClearFocus()
        {
            if (FocusedView == this)
                FocusedView = null;
        }

        public void Invalidate() { }

        public void BringToFront() => Parent?.BringChildToFront(this);

        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);

        public interface IOnClickListener
        {
            void OnClick(View v);
        }

        public interface IOnLongClickListener
        {
            bool OnLongClick(View v);
        }

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }

        private class ClickDispatcher : Java.Lang.Object, IOnClickListener
        {
            public EventHandler Handlers;

            public void OnClick(View v) => Handlers?.Invoke(v, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Animations end at once, on the main looper.
    /// </summary>
    public class ViewPropertyAnimator : Java.Lang.Object
    {
        private readonly View _view;
        private float? _alpha;
        private Android.Animation.Animator.IAnimatorListener _listener;

        public ViewPropertyAnimator(View view) => _view = view;

        public ViewPropertyAnimator Alpha(float value)
        {
            _alpha = value;
            return this;
        }

        public ViewPropertyAnimator SetDuration(long duration) => this;

        public ViewPropertyAnimator SetListener(Android.Animation.Animator.IAnimatorListener listener)
        {
            _listener = listener;
            return this;
        }

        public void Start() => Looper.MainLooper.Post(() =>
        {
            var animator = new Android.Animation.Animator();
            _listener?.OnAnimationStart(animator);
            if (_alpha.HasValue)
                _view.Alpha = _alpha.Value;
            _listener?.OnAnimationEnd(animator);
        });
    }

    public class ViewGroup : View
    {
        private readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int ChildCount => _children.Count;

        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;

        public virtual void AddView(View child) => AddView(child, _children.Count);

        public void AddView(View child, int index)
        {
            // A child that already has a parent is moved here; Android throws
            // IllegalStateException until it is removed from that parent.
            child.Parent?.RemoveView(child);
            child.Parent = this;
            // An index past the end is clamped so the child is appended; Android throws
            // IndexOutOfBoundsException.
            _children.Insert(Math.Min(index, _children.Count), child);
        }

        public virtual void RemoveView(View child)
        {
            if (_children.Remove(child))
                child.Parent = null;
        }

        public void RemoveAllViews()
        {
            foreach (var child in _children.ToList())
                RemoveView(child);
        }

        internal void BringChildToFront(View child)
        {
            if (_children.Remove(child))
                _children.Add(child);
        }

        public override View FindViewById(int id) =>
            base.FindViewById(id) ?? _children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);
    }

    /// <summary>
    /// Builds views from the app's layout XML: a tag without a dot names an android.widget or
    /// android.view class; a dotted tag names a class by its Java ([Register]) or .NET name. Each
    /// view is made through its (Context, IAttributeSet) constructor.
    /// </summary>
    public class LayoutInflater : Java.Lang.Object
    {
        private static Dictionary<string, Type> _types;
        private readonly Context _context;

        private LayoutInflater(Context context) => _context = context;

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            // Merge and include tags are not handled: they name no view class, so FindType throws,
            // while Android expands them.
            var view = Create(ResourceTable.App.Load(resource).Root, root?.Context ?? _context);
            if (root == null || !attachToRoot)
                return view;
            root.AddView(view);
            return root;
        }

        private View Create(XElement element, Context context)
        {
            var view = (View)Activator.CreateInstance(FindType(element.Name.LocalName), context, new XmlAttributeSet(element));
            if (view is ViewGroup group)
                foreach (var child in element.Elements())
                    group.AddView(Create(child, context));
            return view;
        }

        private static Type FindType(string name)
        {
            if (!name.Contains('.'))
                name = name == "View" || name == "ViewGroup" ? "android.view." + name : "android.widget." + name;
            if (_types == null || !_types.ContainsKey(name))
            {
                _types = new Dictionary<string, Type>();
                foreach (var type in AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()).Where(t => typeof(View).IsAssignableFrom(t)))
                {
                    _types[type.FullName] = type;
                    var register = type.GetCustomAttribute<Android.Runtime.RegisterAttribute>(false);
                    if (register != null)
                        _types[register.Name.Replace('/', '.')] = type;
                }
            }
            // Android throws InflateException for an unknown class; this stub throws
            // InvalidOperationException.
            return _types.TryGetValue(name, out var found) ? found : throw new InvalidOperationException($"Binary XML: no view class {name}");
        }

        private class XmlAttributeSet : IAttributeSet
        {
            private readonly XElement _element;

            public XmlAttributeSet(XElement element) => _element = element;

            public string GetAttributeValue(string namespaceUri, string name) => (string)_element.Attribute(XName.Get(name, namespaceUri ?? ""));
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum HideSoftInputFlags
    {
        None = 0
    }

    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => true;
    }
}
