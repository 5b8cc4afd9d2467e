/*
 * Base RecyclerView adapter for rows that can be swiped open to show buttons, tracked by each
 * model's ButtonsVisible flag. It turns ObservableCollection changes into RecyclerView
 * notifications and makes itself each bound row's click listener, so taps reach ItemClick. It also
 * watches raw touches: while some row is open, a tap on any row or a finger lifted over empty
 * space closes that row instead of clicking. Swipe callbacks from the item touch helper set
 * ButtonsVisible and record the row in _lastSelectedPosition, which HideLastItemSelected reads.
 */
using System;
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Android.Views;
using GartaVel.Core.Models.Base;
using GartaVel.Droid.Interfaces;

namespace GartaVel.Droid.Adapters.Base
{
    public abstract class BaseAdapter<T> : RecyclerView.Adapter, View.IOnClickListener, RecyclerView.IOnItemTouchListener, IItemTouchHelperAdapter where T : BaseButtonsOptionModel
    {
        #region Fields / Properties
        private readonly RecyclerView _recyclerView;
        /// <summary>
        /// Starts at 0 and is only updated by swipes and HideLastItemSelected, so after moves or
        /// removals it can point at a different row.
        /// </summary>
        private int _lastSelectedPosition;
        private T _selectedItem;
        protected ObservableCollection<T> _itemsSource;
        private bool _isItemClickEnabled;

		/// <summary>
		/// Setting it scrolls the list to the item; null is ignored and keeps the current
		/// selection.
		/// </summary>
		public T SelectedItem
		{
			get { return _selectedItem; }
			set
			{
				if (value == null)
				{
					return;
				}

				_selectedItem = value;
				var itemIndex = ItemsSource.IndexOf(value);
				_recyclerView.ScrollToPosition(itemIndex);
			}
		}

		public ICommand ItemClick { get; set; }

		/// <summary>
		/// Null is ignored, keeping the current list; on a swap the old collection is unsubscribed
		/// first so its changes no longer reach this adapter.
		/// </summary>
		public ObservableCollection<T> ItemsSource
		{
			get { return _itemsSource; }
			set
			{
				if (value == null)
				{
					return;
				}

                if (_itemsSource != null)
				{
					_itemsSource.CollectionChanged -= ItemSource_CollectionChanged;
				}

				_itemsSource = value;
				_itemsSource.CollectionChanged += ItemSource_CollectionChanged;
			}
		}

        public bool IsItemClickEnabled 
        {
            get { return _isItemClickEnabled;}
            set { _isItemClickEnabled = value; }
        }
		#endregion

		#region Constructor
		BaseAdapter() { }

		/// <summary>
		/// Registers the adapter as the recycler's touch listener and enables item clicks by
		/// default.
		/// </summary>
		public BaseAdapter(RecyclerView recyclerView)
		{
            _recyclerView = recyclerView;
			_recyclerView.AddOnItemTouchListener(this);
			_isItemClickEnabled = true;
		}
		#endregion

		#region ICollectionChanged Methods
		/// <summary>
		/// Move actions are not handled here; WatchlistAdapter.OnItemMove sends its own move
		/// notification.
		/// </summary>
		void ItemSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == NotifyCollectionChangedAction.Add)
			{
				NotifyItemRangeInserted(e.NewStartingIndex, e.NewItems.Count);

				// The cast requires a LinearLayoutManager. If the list was showing its first row,
				// it scrolls back to the top so rows inserted there are seen.
				var scrollPositionFirstVisbleItem = ((LinearLayoutManager)_recyclerView.GetLayoutManager()).FindFirstVisibleItemPosition();

				if (scrollPositionFirstVisbleItem == 0)
				{
					_recyclerView.ScrollToPosition(0);
				}
			}

			if (e.Action == NotifyCollectionChangedAction.Remove)
			{
				NotifyItemRangeRemoved(e.OldStartingIndex, e.OldItems.Count);
			}

			if (e.Action == NotifyCollectionChangedAction.Replace)
			{
				// Only the row at NewStartingIndex is redrawn.
				NotifyItemChanged(e.NewStartingIndex);
			}

			if (e.Action == NotifyCollectionChangedAction.Reset)
			{
				NotifyDataSetChanged();
			}
		}
		#endregion

		#region Override methods
		/// <summary>
		/// Subclasses call this before binding, so every row reports taps to OnClick.
		/// </summary>
		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
            holder.ItemView.SetOnClickListener(this);
		}

        public bool OnInterceptTouchEvent(RecyclerView recyclerView, MotionEvent @event)
		{
            // Only a finger lifted off the screen is examined; the method returns false in every
            // case, so the recycler keeps handling the touch itself.
            if (@event.Action != MotionEventActions.Up)
            {
                return false;
            }

            var view = recyclerView.FindChildViewUnder(@event.GetX(), @event.GetY());
			var isItemSelected = IsItemSelected();

			if (view == null && isItemSelected)
			{
				HideLastItemSelected();
				NotifyItemChanged(_lastSelectedPosition);
                return false;
			}

			return false;
		}

        public void OnRequestDisallowInterceptTouchEvent(bool disallow)
		{
		}

        public void OnTouchEvent(RecyclerView recyclerView, MotionEvent @event)
		{
		}

		public void OnClick(View v)
		{
			var isItemSelected = IsItemSelected();

            // While a row is open, a tap only closes it and ItemClick is not run.
            if(isItemSelected) 
            {
                HideLastItemSelected();
				NotifyItemChanged(_lastSelectedPosition);
				return;
            }

            var itemPosition = _recyclerView.GetChildAdapterPosition(v);

			// -1 means the view has no adapter position, as during removal; clicks are also
			// dropped when IsItemClickEnabled is false.
			if (itemPosition == -1 || !_isItemClickEnabled)
			{
				return;
			}

            var model = ItemsSource.ElementAt(itemPosition);
			ItemClick?.Execute(model);
		}

		public override void OnDetachedFromRecyclerView(RecyclerView recyclerView)
		{
			base.OnDetachedFromRecyclerView(recyclerView);

            if (_itemsSource != null)
			{
				_itemsSource.CollectionChanged -= ItemSource_CollectionChanged;
			}
		}
		#endregion

		#region Utils methods
		protected bool IsItemSelected()
		{
			var openItem = ItemsSource.FirstOrDefault(x => x.ButtonsVisible);

			if (openItem == null)
			{
				return false;
			}

            return ItemsSource.Contains(openItem);
		}

        /// <summary>
        /// Closes the open row. That is the row swiped last, unless a drag or a removal has moved
        /// the rows since: then _lastSelectedPosition is pointed at the open row, which callers
        /// redraw.
        /// </summary>
        protected void HideLastItemSelected() 
        {
			var openItem = ItemsSource.FirstOrDefault(x => x.ButtonsVisible);
			var currentItemSelected = ItemsSource.ElementAtOrDefault(_lastSelectedPosition);

            if(openItem == null) 
            {
                return;    
            }

            if(openItem != currentItemSelected) 
            {
                _lastSelectedPosition = ItemsSource.IndexOf(openItem);
            }

			// Example: a swipe at position 2, then a drag moves that open row to 5; IndexOf sets
			// the position to 5 and row 5 is closed.
			ItemsSource.ElementAt(_lastSelectedPosition).ButtonsVisible = false;
        }
		#endregion

		#region IItemTouchHelperAdapter implementation
		public void OnItemDismiss(int position)
		{
            // Positions past the end are ignored; otherwise the row's buttons close and it is
            // redrawn.
            if (position > ItemsSource.Count - 1)
            {
                return;
			}

            var itemSelected = ItemsSource.ElementAt(position);
            itemSelected.ButtonsVisible = false;
			NotifyItemChanged(position);
		}

        /// <summary>
        /// A left swipe opens the buttons; any other direction closes them. The position is
        /// remembered for HideLastItemSelected.
        /// </summary>
        public void OnItemSwipeDirection(int position, int direction)
		{
            var itemSelected = ItemsSource.ElementAt(position);

            itemSelected.ButtonsVisible = direction == ItemTouchHelper.Left;
            NotifyItemChanged(position);
			_lastSelectedPosition = position;
        }
		#endregion
    }
}
