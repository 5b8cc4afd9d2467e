/*
 * Holds the views of one watchlist row. The constructor stores the row view and then runs
 * InitComponents, which fills every property by id lookup, so all of them are set before the
 * RecyclerView binds the row. The properties have public setters, so code outside this class can
 * replace them after construction.
 */
using Android.Support.Constraints;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using GartaVel.Droid.CustomViews;

namespace GartaVel.Droid.ViewHolders
{
    /// <summary>
    /// Caches the child views of one watchlist row, including edit, delete and reorder controls,
    /// for recycled binding.
    /// </summary>
    public class WatchlistItemViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// This is the same view passed to the base constructor, and it is used only as the root
        /// for the id lookups.
        /// </summary>
        private readonly View _itemView;
	    public TextView LabelTitle { get; set; }
	    public TextView LabelAlertCount { get; set; }
	    /// <summary>
	    /// Both triggered labels are looked up as CustomTextView, so the layout must declare these
	    /// ids with that view type.
	    /// </summary>
	    public CustomTextView LabelTriggeredCount { get; set; }
	    public CustomTextView LabelTriggered { get; set; }
	    public ConstraintLayout ViewButtonsContainer { get; set; }
	    public ConstraintLayout ViewArrowContainer { get; set; }
	    /// <summary>
	    /// Found under the edit id, view_edit_watchlist.
	    /// </summary>
	    public View ViewUpdateWatchlist { get; set; }
	    public View ViewDeleteWatchlist { get; set; }
	    public View ViewBlur { get; set; }
	    public ConstraintLayout ReorderContainer { get; set; }
	    public View ReorderControlContainer { get; set; }

		public WatchlistItemViewHolder(View itemView) : base(itemView)
		{
			_itemView = itemView;
			// This must come after _itemView is assigned, because every lookup reads it and would
			// hit null otherwise.
			InitComponents();
        }

        /// <summary>
        /// Each lookup returns null if the row layout lacks the id, so the layout must define all
        /// of them.
        /// </summary>
        private void InitComponents()
        {
	        LabelTitle = _itemView.FindViewById<TextView>(Resource.Id.label_title);
	        LabelAlertCount = _itemView.FindViewById<TextView>(Resource.Id.label_alert_count);
			LabelTriggeredCount = _itemView.FindViewById<CustomTextView>(Resource.Id.label_triggered_count);
	        LabelTriggered = _itemView.FindViewById<CustomTextView>(Resource.Id.label_triggered);
			ViewButtonsContainer = _itemView.FindViewById<ConstraintLayout>(Resource.Id.view_buttons_container);
	        ViewArrowContainer = _itemView.FindViewById<ConstraintLayout>(Resource.Id.view_arrow_container);
	        ViewUpdateWatchlist = _itemView.FindViewById<View>(Resource.Id.view_edit_watchlist);
	        ViewDeleteWatchlist = _itemView.FindViewById<View>(Resource.Id.view_delete_watchlist);
	        ViewBlur = _itemView.FindViewById<View>(Resource.Id.view_blur);
	        // The control container is fetched as a plain View, while its outer container is
	        // fetched as a ConstraintLayout.
	        ReorderControlContainer = _itemView.FindViewById<View>(Resource.Id.view_reorder_control_container);
			ReorderContainer = _itemView.FindViewById<ConstraintLayout>(Resource.Id.view_reorder_container);
        }
    }
}
