// Stand-in for Android.Widget: text views raise TextChanged for every change, spinners and
// auto-complete views work through their adapters and filters, and toasts are recorded for the
// device to show.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Java.Lang;

namespace Android.Widget
{
    public enum ToastLength
    {
        Short,
        Long
    }

    public enum Orientation
    {
        Horizontal,
        Vertical
    }

    public class Toast : Java.Lang.Object
    {
        private readonly string _text;

        private Toast(string text) => _text = text;

        /// <summary>
        /// Toasts shown since the device last took them.
        /// </summary>
        public static List<string> Shown { get; } = new List<string>();

        /// <summary>
        /// Context and duration are ignored and nothing is drawn: Show only appends the text to
        /// Shown, whereas Android displays the toast for a short or long time.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show()
        {
            lock (Shown)
                Shown.Add(_text);
        }
    }

    [Register("android/widget/TextView")]
    public class TextView : View
    {
        private string _text = string.Empty;

        public TextView(Context context) : base(context) { }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _text = Content.Res.ResourceTable.App.ResolveText(attrs?.GetAttributeValue(AndroidNamespace, "text")) ?? string.Empty;
            Hint = Content.Res.ResourceTable.App.ResolveText(attrs?.GetAttributeValue(AndroidNamespace, "hint"));
        }

        /// <summary>
        /// defStyleAttr, and defStyleRes in the next overload, are ignored and only the attributes
        /// are read, whereas Android also applies the default style they name.
        /// </summary>
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs) { }
        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public string Hint { get; set; }
        public Typeface Typeface { get; set; }
        public TextPaint Paint { get; } = new TextPaint();
        public int CurrentTextColor { get; private set; } = Color.Black;
        public float TextSize { get; private set; } = 14;

        public string Text
        {
            get => _text;
            set => Replace(0, _text.Length, value ?? string.Empty);
        }

        public ICharSequence TextFormatted
        {
            get => new Java.Lang.String(_text);
            set => Text = value?.ToString();
        }

        public int Length() => _text.Length;

        public void SetTextColor(Color color) => CurrentTextColor = color;

        /// <summary>
        /// The unit is ignored and the size is kept as given, whereas Android converts it to
        /// pixels, so TextSize here reads back in the caller's unit rather than in pixels.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;

        /// <summary>
        /// Replaces count characters at start, then raises TextChanged as Android's text watchers see
        /// it.
        /// </summary>
        public void Replace(int start, int count, string text)
        {
            _text = _text.Remove(start, count).Insert(start, text);
            TextChanged?.Invoke(this, new TextChangedEventArgs(new Java.Lang.String(_text), start, count, text.Length));
            OnTextChanged(start, count, text.Length);
        }

        protected virtual void OnTextChanged(int start, int before, int after) { }
    }

    [Register("android/widget/EditText")]
    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs) { }
        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public int SelectionStart { get; private set; }
        public int LeftDrawableId { get; private set; }

        /// <summary>
        /// The index is not range-checked here, unlike Android, which throws
        /// IndexOutOfBoundsException for an index beyond the text.
        /// </summary>
        public void SetSelection(int index) => SelectionStart = index;

        /// <summary>
        /// Only the left drawable is kept and top, right and bottom are dropped, whereas Android
        /// sets all four.
        /// </summary>
        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) => LeftDrawableId = left;
    }

    [Register("android/widget/Button")]
    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    [Register("android/widget/ImageView")]
    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) =>
            ImageResourceId = Content.Res.ResourceTable.App.Resolve(attrs?.GetAttributeValue(AndroidNamespace, "src"));

        public int ImageResourceId { get; private set; }

        public void SetImageResource(int resId) => ImageResourceId = resId;
    }

    [Register("android/widget/ProgressBar")]
    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    [Register("android/widget/FrameLayout")]
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    [Register("android/widget/LinearLayout")]
    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    [Register("android/widget/RelativeLayout")]
    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    [Register("android/widget/ScrollView")]
    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public class GridView : AdapterView
    {
        public GridView(Context context) : base(context) { }
    }

    public interface IListAdapter
    {
        int Count { get; }
        View GetView(int position, View convertView, ViewGroup parent);
        bool IsEnabled(int position);
    }

    public interface ISpinnerAdapter : IListAdapter
    {
        View GetDropDownView(int position, View convertView, ViewGroup parent);
    }

    public interface IFilterable
    {
        Filter Filter { get; }
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        /// <summary>
        /// Called when the adapter's data changes.
        /// </summary>
        public event Action DataSetChanged;

        /// <summary>
        /// Called when the adapter's data is no longer valid.
        /// </summary>
        public event Action DataSetInvalidated;

        public abstract int Count { get; }
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual View GetDropDownView(int position, View convertView, ViewGroup parent) => GetView(position, convertView, parent);
        public virtual bool IsEnabled(int position) => true;
        public void NotifyDataSetChanged() => DataSetChanged?.Invoke();
        public void NotifyDataSetInvalidated() => DataSetInvalidated?.Invoke();
        internal virtual object ItemAt(int position) => null;
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
        internal override object ItemAt(int position) => this[position];
    }

    /// <summary>
    /// Filters on the calling thread and publishes the results on the main looper.
    /// </summary>
    public abstract class Filter : Java.Lang.Object
    {
        protected abstract FilterResults PerformFiltering(ICharSequence constraint);
        protected abstract void PublishResults(ICharSequence constraint, FilterResults results);

        public void InvokeFilter(string constraint) => InvokeFilter(constraint == null ? null : new Java.Lang.String(constraint));

        /// <summary>
        /// Filtering runs synchronously on the caller's thread here, whereas Android's
        /// Filter.filter queues PerformFiltering on a worker thread and returns at once.
        /// </summary>
        public void InvokeFilter(ICharSequence constraint)
        {
            var results = PerformFiltering(constraint);
            Looper.MainLooper.Post(() => PublishResults(constraint, results));
        }

        public class FilterResults : Java.Lang.Object
        {
            public Java.Lang.Object Values { get; set; }
            public int Count { get; set; }
        }
    }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context) : base(context) { }
        public AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public interface IOnItemSelectedListener
        {
            void OnItemSelected(AdapterView parent, View view, int position, long id);
            void OnNothingSelected(AdapterView parent);
        }

        public interface IOnItemClickListener
        {
            void OnItemClick(AdapterView parent, View view, int position, long id);
        }
    }

    /// <summary>
    /// Selecting a position calls the listener when the position changes.
    /// </summary>
    [Register("android/widget/Spinner")]
    public class Spinner : AdapterView
    {
        private ISpinnerAdapter _adapter;

        public Spinner(Context context) : base(context) { }
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public IOnItemSelectedListener OnItemSelectedListener { get; set; }
        public int DropDownVerticalOffset { get; set; }
        public int SelectedItemPosition { get; private set; } = -1;

        public ISpinnerAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter is BaseAdapter old)
                    old.DataSetChanged -= OnDataSetChanged;
                _adapter = value;
                if (_adapter is BaseAdapter adapter)
                    adapter.DataSetChanged += OnDataSetChanged;
                SelectedItemPosition = -1;
                OnDataSetChanged();
            }
        }

        private void OnDataSetChanged()
        {
            if (SelectedItemPosition >= (_adapter?.Count ?? 0))
                SelectedItemPosition = -1;
            if (SelectedItemPosition < 0)
                SetSelection(0);
        }

        public void SetSelection(int position)
        {
            if (position < 0 || _adapter == null || position >= _adapter.Count || position == SelectedItemPosition)
                return;
            SelectedItemPosition = position;
            // The listener is called at once with a null view and the position as the id, whereas
            // Android notifies during a later layout pass with the selected row's view and the
            // adapter's item id.
            OnItemSelectedListener?.OnItemSelected(this, null, position, position);
        }
    }

    /// <summary>
    /// Typing filters through the adapter once Threshold characters are there; the suggestions
    /// show while the adapter has rows and close when its data is invalidated, and picking one
    /// writes its text and calls the item click listener.
    /// </summary>
    [Register("android/widget/AutoCompleteTextView")]
    public class AutoCompleteTextView : EditText
    {
        private IListAdapter _adapter;
        private bool _blockCompletion;

        public AutoCompleteTextView(Context context) : base(context) { }
        public AutoCompleteTextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public AutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public AutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs) { }
        public AutoCompleteTextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes, Content.Res.Resources.Theme popupTheme) : base(context, attrs) { }
        protected AutoCompleteTextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public AdapterView.IOnItemClickListener OnItemClickListener { get; set; }
        public int Threshold { get; set; } = 2;
        public bool IsPopupShowing { get; private set; }

        public IListAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter is BaseAdapter old)
                {
                    old.DataSetChanged -= OnDataSetChanged;
                    old.DataSetInvalidated -= OnDataSetInvalidated;
                }
                _adapter = value;
                if (_adapter is BaseAdapter adapter)
                {
                    adapter.DataSetChanged += OnDataSetChanged;
                    adapter.DataSetInvalidated += OnDataSetInvalidated;
                }
            }
        }

        protected override void OnTextChanged(int start, int before, int after)
        {
            if (_blockCompletion)
                return;
            if (Length() >= Threshold)
                PerformFiltering(TextFormatted, 0);
            else
                IsPopupShowing = false;
        }

        protected virtual void PerformFiltering(ICharSequence text, int keyCode) => (_adapter as IFilterable)?.Filter.InvokeFilter(text);

        /// <summary>
        /// The user picks suggestion row position.
        /// </summary>
        public void PerformCompletion(int position)
        {
            var row = _adapter.GetView(position, null, Parent);
            _blockCompletion = true;
            try
            {
                // The text comes from the item's ToString, whereas Android asks the adapter's
                // Filter to convert the selected item to text.
                Text = (_adapter as BaseAdapter)?.ItemAt(position)?.ToString() ?? Text;
            }
            finally
            {
                _blockCompletion = false;
            }
            IsPopupShowing = false;
            // The AdapterView argument is null and the id is the position, whereas Android passes
            // its drop-down list and the adapter's item id.
            OnItemClickListener?.OnItemClick(null, row, position, position);
        }

        private void OnDataSetChanged() => IsPopupShowing = _adapter.Count > 0 && Length() >= Threshold;

        private void OnDataSetInvalidated() => IsPopupShowing = false;
    }
}
