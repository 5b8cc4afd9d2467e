/*
 * Lists the user's watchlists with swipe-open update and delete buttons and optional drag
 * reordering. Each row shows the title, the alert count, the triggered count, and a reorder handle
 * that is shown only while IsDragControlEnabled is set. A long press on that handle passes the
 * row's holder to the IOnDragStartListener, and moves reported back through OnItemMove reorder
 * ItemsSource and animate the rows.
 */
using Android.Graphics;
using GartaVel.Droid.Helpers;
using Android.Support.V7.Widget;
using Android.Views;
using System.Linq;
using GartaVel.Core.Models;
using GartaVel.Droid.Adapters.Base;
using GartaVel.Droid.Interfaces;
using GartaVel.Droid.ViewHolders;
using System.Threading.Tasks;

namespace GartaVel.Droid.Adapters
{
	public class WatchlistAdapter : BaseAdapter<WatchlistItemModel>
    {
        #region Fields / Properties
        private readonly IOnDragStartListener _onDragStartListener;
        private bool _isDragControlEnabled;
        /// <summary>
        /// Grey used for the triggered label and count when nothing has triggered.
        /// </summary>
        private Color _textDefaultColor = new Color(112, 112, 112);
        private Color _textRedColor = Color.Red;

        /// <summary>
        /// Setting it redraws every row so all reorder handles appear or vanish at once.
        /// </summary>
        public bool IsDragControlEnabled
        {
            get { return _isDragControlEnabled; }
            set 
            {
                _isDragControlEnabled = value;
                NotifyDataSetChanged();
            }
        }
        #endregion

        #region Constructor
        public WatchlistAdapter(RecyclerView recyclerView, IOnDragStartListener onDragStartListener) : base(recyclerView)
        {
            _onDragStartListener = onDragStartListener;
        }
        #endregion

        #region Overrite Methods
        public override int ItemCount => ItemsSource.Count();

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_watchlist_item, parent, false);
			var viewHolder = new WatchlistItemViewHolder(itemView);
			return viewHolder;
		}

		public Task Binding(RecyclerView.ViewHolder holder, int position)
		{
            var viewHolder = (WatchlistItemViewHolder)holder;
			var model = ItemsSource.ElementAt(position);

            viewHolder.ViewBlur.Visibility = ViewStates.Gone;
			viewHolder.LabelTitle.Text = model.Title.Trim();
            viewHolder.LabelAlertCount.Text = model.AlertsCount.ToString();
			viewHolder.LabelTriggeredCount.Text = model.TriggeredCount.ToString();
            // Example: a TriggeredCount of 3 turns the count and its label red; 0 leaves both
            // grey.
            viewHolder.LabelTriggeredCount.TextColor = model.TriggeredCount > 0 ? _textRedColor : _textDefaultColor;
            viewHolder.LabelTriggered.TextColor = model.TriggeredCount > 0 ? _textRedColor : _textDefaultColor;
			viewHolder.ViewButtonsContainer.Visibility = model.ButtonsVisible ? ViewStates.Visible : ViewStates.Gone;
			viewHolder.ViewBlur.Visibility = model.ButtonsVisible ? ViewStates.Visible : ViewStates.Gone;
            viewHolder.ReorderContainer.Visibility = _isDragControlEnabled ? ViewStates.Visible : ViewStates.Gone;
			viewHolder.ViewUpdateWatchlist.SetOnClickListener(new OnClickListenerHelper(model.UpdateWatchlistCommand, HideLastItemSelected));
			viewHolder.ViewDeleteWatchlist.SetOnClickListener(new OnClickListenerHelper(model.DeleteWatchlistCommand, HideLastItemSelected));

			// A new long-click listener is attached on each bind, tied to this holder.
			viewHolder.ReorderControlContainer.SetOnLongClickListener(new DragOnLongClickListener(viewHolder, _onDragStartListener));
			return Task.FromResult(0);
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
            base.OnBindViewHolder(holder, position);
			Binding(holder, position);
		}
		#endregion

		#region IItemTouchHelperAdapter implementation
        /// <summary>
        /// ObservableCollection.Move raises a Move change, which BaseAdapter ignores, so
        /// NotifyItemMoved here is what updates the list; a fromPosition of -1 is treated as the
        /// first row.
        /// </summary>
        public void OnItemMove(int fromPosition, int toPosition)
		{
			if(fromPosition == -1) 
            {
                fromPosition = 0;
			}

            _itemsSource.Move(fromPosition,toPosition);
            NotifyItemMoved(fromPosition, toPosition);
		}
		#endregion
    }
}
