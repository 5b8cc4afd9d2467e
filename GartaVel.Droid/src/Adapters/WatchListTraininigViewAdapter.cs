/*
 * Shows tutorial watchlist rows in one of two modes chosen at construction, like the covering
 * adapter but with a different covering layout and more row parts. Covering rows get a blur and
 * lose the arrow in either mode. In covering mode only covering rows are visible, with their
 * buttons shown and the row not focusable; otherwise covering rows are hidden and the others
 * shown.
 */
using GartaVel.Core.Models;
using GartaVel.Droid.Adapters.Base;
using Android.Support.V7.Widget;
using GartaVel.Droid.ViewHolders;
using System.Linq;
using Android.Views;
using System.Threading.Tasks;

namespace GartaVel.Droid.Adapters
{
	public class WatchListTraininigViewAdapter : BaseAdapter<WatchlistsItemTutorialModel>
    {
        #region Fields / Properties
        private readonly bool _isListCovering;
        #endregion

        #region Constructor
        public WatchListTraininigViewAdapter(bool isListCovering, RecyclerView recyclerView) : base(recyclerView)
        {
            _isListCovering = isListCovering;
        }
        #endregion
        #region Overrite Methods
        public override int ItemCount => ItemsSource.Count();

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
            // Covering mode inflates its own row layout; normal mode reuses the standard watchlist
            // row.
            var layout = _isListCovering 
                ? Resource.Layout.cell_watchlist_item_traininig_disaparence_cover_view 
                : Resource.Layout.cell_watchlist_item;
            
            var itemView = LayoutInflater.From(parent.Context).Inflate(layout, parent, false);
			var viewHolder = new WatchlistItemViewHolderTrainingView(itemView);
			return viewHolder;
		}

		public Task Binding(RecyclerView.ViewHolder holder, int position)
		{
            var viewHolder = (WatchlistItemViewHolderTrainingView)holder;
			var model = ItemsSource.ElementAt(position);


            // Reset first because IsCovering only ever turns the blur on and the arrow off.
            viewHolder.ViewBlur.Visibility = ViewStates.Gone;
            viewHolder.ViewArrowContainer.Visibility = ViewStates.Visible;
			viewHolder.LabelTitle.Text = model.Title.Trim();

			if (model.IsCovering)
			{
				viewHolder.ViewArrowContainer.Visibility = ViewStates.Gone;
				viewHolder.ViewBlur.Visibility = ViewStates.Visible;
			}

            if (_isListCovering)
            {
                // Non-covering rows become Invisible, not Gone, so they keep their height; buttons
                // show only on covering rows.
                viewHolder.ItemView.Visibility = model.IsCovering ? ViewStates.Visible : ViewStates.Invisible;
				viewHolder.ViewButtonsContainer.Visibility = model.IsCovering ? ViewStates.Visible : ViewStates.Gone;
				viewHolder.ItemView.Focusable = false;
				return Task.FromResult(0);
            }

			// In normal mode the visibility is reversed: covering rows are hidden.
			viewHolder.ItemView.Visibility = model.IsCovering ? ViewStates.Invisible : ViewStates.Visible;
			return Task.FromResult(0);
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
            base.OnBindViewHolder(holder, position);
			Binding(holder, position);
		}
		#endregion
    }
}
