/*
 * Shows tutorial watchlist rows in one of two modes chosen at construction. In covering mode it
 * inflates the covering row layout and shows only rows whose IsCovering is true; otherwise it
 * inflates the normal watchlist row and hides those rows instead.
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
	public class WatchListTraininigCoveringViewAdapter : BaseAdapter<WatchlistsItemTutorialModel>
    {
        #region Fields / Properties
        private readonly bool _isListCovering;
        #endregion

        #region Constructor
        public WatchListTraininigCoveringViewAdapter(bool isListCovering, RecyclerView recyclerView) : base(recyclerView)
        {
            _isListCovering = isListCovering;
        }
        #endregion
        #region Overrite Methods
        public override int ItemCount => ItemsSource.Count();

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
            var layout = _isListCovering 
                ? Resource.Layout.cell_watchlist_item_traininig_covering_view
                : Resource.Layout.cell_watchlist_item;

            var itemView = LayoutInflater.From(parent.Context).Inflate(layout, parent, false);
			var viewHolder = new WatchlistItemViewHolderTrainingView(itemView);
			return viewHolder;
		}

		public Task Binding(RecyclerView.ViewHolder holder, int position)
		{
            var viewHolder = (WatchlistItemViewHolderTrainingView)holder;
			var model = ItemsSource.ElementAt(position);

			// A null Title leaves the label empty.
			viewHolder.LabelTitle.Text = model.Title?.Trim();

            if (_isListCovering)
            {
                // Invisible rather than Gone keeps each hidden row's height in the list.
                viewHolder.ItemView.Visibility = model.IsCovering ? ViewStates.Visible : ViewStates.Invisible;
			    return Task.FromResult(0);
            }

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
