/*
 * View holder for a watchlist row that finds its title label, blur overlay, arrow container and
 * buttons container once, in the constructor, and exposes them as settable properties.
 */
using Android.Support.Constraints;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace GartaVel.Droid.ViewHolders
{
    public class WatchlistItemViewHolderTrainingView : RecyclerView.ViewHolder
    {
        /// <summary>
        /// Private item view searched by InitComponents; the base class's ItemView holds the same
        /// view for outside use.
        /// </summary>
        private readonly View _itemView;
	    public TextView LabelTitle { get; set; }
	    public View ViewBlur { get; set; }
        public ConstraintLayout ViewArrowContainer { get; set; }
	    public ConstraintLayout ViewButtonsContainer { get; set; }

		public WatchlistItemViewHolderTrainingView(View itemView) : base(itemView)
		{
			_itemView = itemView;
			InitComponents();
        }

        private void InitComponents()
        {
	        LabelTitle = _itemView.FindViewById<TextView>(Resource.Id.label_title);
	        ViewBlur = _itemView.FindViewById<View>(Resource.Id.view_blur);
	        ViewArrowContainer = _itemView.FindViewById<ConstraintLayout>(Resource.Id.view_arrow_container);
			ViewButtonsContainer = _itemView.FindViewById<ConstraintLayout>(Resource.Id.view_buttons_container);
        }
    }
}
