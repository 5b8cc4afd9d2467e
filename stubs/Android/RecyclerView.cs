// Stand-in for the Support RecyclerView: it shows a window of up to VisibleRows rows, asks its
// adapter for a holder per visible row and binds it on the next main-looper turn after a change,
// tells its scroll listeners when the visible range changes or the device scrolls, and lets the
// item touch helper swipe and drag rows.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V7.Widget
{
    [Register("android/support/v7/widget/RecyclerView")]
    public class RecyclerView : ViewGroup
    {
        public const int ScrollStateIdle = 0;
        public const int ScrollStateDragging = 1;
        /// <summary>
        /// The list never shows more than this many rows, whatever its size; Android lays out as
        /// many rows as fit its height.
        /// </summary>
        public const int VisibleRows = 8;

        private readonly List<IOnItemTouchListener> _touchListeners = new List<IOnItemTouchListener>();
        private readonly List<OnScrollListener> _scrollListeners = new List<OnScrollListener>();
        private List<ViewHolder> _holders = new List<ViewHolder>();
        private Adapter _adapter;
        private LayoutManager _layoutManager;
        private bool _layoutPending;
        private (int First, int Count) _range;

        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        /// <summary>
        /// Stored only; it changes nothing in layout here.
        /// </summary>
        public bool HasFixedSize { get; set; }
        public int FirstVisiblePosition { get; private set; }

        /// <summary>
        /// The item touch helpers attached to this list.
        /// </summary>
        public List<Helper.ItemTouchHelper> TouchHelpers { get; } = new List<Helper.ItemTouchHelper>();

        /// <summary>
        /// The size is ignored; this stub keeps no view cache.
        /// </summary>
        public void SetItemViewCacheSize(int size) { }

        public void SetAdapter(Adapter adapter)
        {
            _adapter?.OnDetachedFromRecyclerView(this);
            _adapter = adapter;
            if (adapter != null)
                adapter.RecyclerView = this;
            _holders.Clear();
            RequestLayout();
        }

        public Adapter GetAdapter() => _adapter;

        public void SetLayoutManager(LayoutManager layout)
        {
            _layoutManager = layout;
            layout.RecyclerView = this;
            RequestLayout();
        }

        public LayoutManager GetLayoutManager() => _layoutManager;

        public void AddOnItemTouchListener(IOnItemTouchListener listener) => _touchListeners.Add(listener);
        public void AddOnScrollListener(OnScrollListener listener) => _scrollListeners.Add(listener);

        public void ScrollToPosition(int position)
        {
            if (position < FirstVisiblePosition)
                FirstVisiblePosition = position;
            else if (position >= FirstVisiblePosition + VisibleRows)
                FirstVisiblePosition = position - VisibleRows + 1;
            RequestLayout();
        }

        /// <summary>
        /// No geometry here: a point never falls on a row.
        /// </summary>
        public View FindChildViewUnder(float x, float y) => null;

        public int GetChildAdapterPosition(View child) => _holders.FirstOrDefault(h => h.ItemView == child)?.AdapterPosition ?? -1;

        public ViewHolder FindViewHolderForAdapterPosition(int position) => _holders.FirstOrDefault(h => h.AdapterPosition == position);

        internal void RequestLayout()
        {
            if (_layoutPending)
                return;
            _layoutPending = true;
            Looper.MainLooper.Post(Layout);
        }

        /// <summary>
        /// Binds the visible rows now; a list that is not on screen waits.
        /// </summary>
        public void Layout()
        {
            _layoutPending = false;
            if (_adapter == null || _layoutManager == null || !IsAttachedToWindow)
                return;
            var count = _adapter.ItemCount;
            FirstVisiblePosition = Math.Max(0, Math.Min(FirstVisiblePosition, count - VisibleRows));
            var visible = Math.Max(0, Math.Min(VisibleRows, count - FirstVisiblePosition));
            var holders = new List<ViewHolder>();
            RemoveAllViews();
            for (var i = 0; i < visible; i++)
            {
                var position = FirstVisiblePosition + i;
                var viewType = _adapter.GetItemViewType(position);
                // A holder is reused only from the same row slot with the same view type; every
                // other row gets a new holder from OnCreateViewHolder, as there is no recycled
                // pool like Android's.
                var holder = i < _holders.Count && _holders[i].ItemViewType == viewType ? _holders[i] : _adapter.OnCreateViewHolder(this, viewType);
                holder.ItemViewType = viewType;
                holder.AdapterPosition = position;
                holders.Add(holder);
                AddView(holder.ItemView);
                _adapter.OnBindViewHolder(holder, position);
                _adapter.OnViewAttachedToWindow(holder);
            }
            _holders = holders;
            if (_range != (FirstVisiblePosition, visible))
            {
                _range = (FirstVisiblePosition, visible);
                foreach (var listener in _scrollListeners.ToList())
                    listener.OnScrolled(this, 0, 0);
            }
        }

        /// <summary>
        /// The device scrolls the list to its end and lets it come to rest.
        /// </summary>
        public void ScrollToEnd()
        {
            var before = FirstVisiblePosition;
            FirstVisiblePosition = Math.Max(0, (_adapter?.ItemCount ?? 0) - VisibleRows);
            Layout();
            foreach (var listener in _scrollListeners.ToList())
                listener.OnScrollStateChanged(this, ScrollStateDragging);
            // The dy passed on counts a fixed 100 pixels per row moved, plus one, so it is
            // positive even when the list was already at its end: moving from row 0 to row 12
            // gives 1201. Android reports the pixels actually scrolled.
            foreach (var listener in _scrollListeners.ToList())
                listener.OnScrolled(this, 0, (FirstVisiblePosition - before) * 100 + 1);
            foreach (var listener in _scrollListeners.ToList())
                listener.OnScrollStateChanged(this, ScrollStateIdle);
        }

        /// <summary>
        /// The device taps the list where there is no row.
        /// </summary>
        public void TapEmptySpace()
        {
            // Only OnInterceptTouchEvent is called, for a down and then an up, and its result is
            // ignored; on Android a listener that returns true gets the following events through
            // OnTouchEvent.
            foreach (var action in new[] { MotionEventActions.Down, MotionEventActions.Up })
                foreach (var listener in _touchListeners.ToList())
                    listener.OnInterceptTouchEvent(this, new MotionEvent(action));
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal RecyclerView RecyclerView;

            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;
            public virtual void OnDetachedFromRecyclerView(RecyclerView recyclerView) { }
            public virtual void OnViewAttachedToWindow(Java.Lang.Object holder) { }

            /// <summary>
            /// Each notify call, whatever positions it names, only schedules a relayout of the
            /// visible rows; no change animations run, unlike Android.
            /// </summary>
            public void NotifyDataSetChanged() => RecyclerView?.RequestLayout();
            public void NotifyItemChanged(int position) => RecyclerView?.RequestLayout();
            public void NotifyItemMoved(int fromPosition, int toPosition) => RecyclerView?.RequestLayout();
            public void NotifyItemRangeInserted(int positionStart, int itemCount) => RecyclerView?.RequestLayout();
            public void NotifyItemRangeRemoved(int positionStart, int itemCount) => RecyclerView?.RequestLayout();
        }

        public class ViewHolder : Java.Lang.Object
        {
            public ViewHolder(View itemView) => ItemView = itemView;

            public View ItemView { get; }
            public int AdapterPosition { get; internal set; } = -1;
            public int ItemViewType { get; internal set; }
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            internal RecyclerView RecyclerView;
        }

        public interface IOnItemTouchListener
        {
            bool OnInterceptTouchEvent(RecyclerView recyclerView, MotionEvent e);
            void OnTouchEvent(RecyclerView recyclerView, MotionEvent e);
            void OnRequestDisallowInterceptTouchEvent(bool disallow);
        }

        public abstract class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }
            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState) { }
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context) { }

        public int FindFirstVisibleItemPosition() => RecyclerView?.ChildCount > 0 ? RecyclerView.FirstVisiblePosition : -1;
    }
}

namespace Android.Support.V7.Widget.Helper
{
    /// <summary>
    /// The device swipes and drags rows through it; it asks its callback as Android's does.
    /// </summary>
    public class ItemTouchHelper : Java.Lang.Object
    {
        public const int Up = 1;
        public const int Down = 2;
        public const int Left = 4;
        public const int Right = 8;
        public const int ActionStateIdle = 0;
        public const int ActionStateSwipe = 1;
        public const int ActionStateDrag = 2;

        private readonly Callback _callback;
        private RecyclerView _recyclerView;
        private RecyclerView.ViewHolder _dragging;

        public ItemTouchHelper(Callback callback) => _callback = callback;

        public void AttachToRecyclerView(RecyclerView recyclerView)
        {
            _recyclerView = recyclerView;
            recyclerView.TouchHelpers.Add(this);
        }

        public void StartDrag(RecyclerView.ViewHolder viewHolder)
        {
            _dragging = viewHolder;
            _callback.OnSelectedChanged(viewHolder, ActionStateDrag);
        }

        public bool Swipe(int position, int direction)
        {
            var holder = _recyclerView.FindViewHolderForAdapterPosition(position);
            // Only OnSwiped is called on success, with the direction as given; Android's helper
            // also reports the swipe through OnSelectedChanged and passes the flags through
            // ConvertToAbsoluteDirection.
            if (holder == null || !_callback.IsItemViewSwipeEnabled || ((_callback.GetMovementFlags(_recyclerView, holder) >> 8) & direction) == 0)
                return false;
            _callback.OnSwiped(holder, direction);
            return true;
        }

        /// <summary>
        /// Moves the dragged row (or, with long-press dragging on, the row at from) one place at a
        /// time towards to, then drops it.
        /// </summary>
        public bool Drag(int from, int to)
        {
            if (_dragging == null && _callback.IsLongPressDragEnabled)
                StartDrag(_recyclerView.FindViewHolderForAdapterPosition(from));
            if (_dragging == null || ((_callback.GetMovementFlags(_recyclerView, _dragging) >> 16) & (Up | Down)) == 0)
                return false;
            var step = Math.Sign(to - from);
            for (var position = from; position != to; position += step)
            {
                var target = _recyclerView.FindViewHolderForAdapterPosition(position + step);
                if (target == null || !_callback.OnMove(_recyclerView, _recyclerView.FindViewHolderForAdapterPosition(position), target))
                    break;
            }
            _callback.ClearView(_recyclerView, _dragging);
            _callback.OnSelectedChanged(null, ActionStateIdle);
            _dragging = null;
            return true;
        }

        public abstract class Callback : Java.Lang.Object
        {
            public abstract int GetMovementFlags(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder);
            public abstract bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target);
            public abstract void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction);
            public virtual bool IsLongPressDragEnabled => true;
            public virtual bool IsItemViewSwipeEnabled => true;
            public virtual void OnChildDraw(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive) { }
            public virtual int ConvertToAbsoluteDirection(int flags, int layoutDirection) => flags;
            public virtual void ClearView(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder) { }
            public virtual void OnSelectedChanged(RecyclerView.ViewHolder viewHolder, int actionState) { }

            public static int MakeMovementFlags(int dragFlags, int swipeFlags) => swipeFlags | dragFlags | (swipeFlags << 8) | (dragFlags << 16);
        }
    }
}
