/*
 * RecyclerView view holder for a triggered-alert row. It looks up its labels, icons, containers
 * and blur overlay once, at construction, and exposes them as settable properties. Each property
 * keeps whatever FindViewById returned, so an ID that is absent from the inflated layout leaves
 * that property null.
 */
using Android.Support.Constraints;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace GartaVel.Droid.ViewHolders
{
    public class TriggeredAlertItemViewHolder : RecyclerView.ViewHolder
    {
	    /// <summary>
	    /// Public read-only reference to the item view that InitComponents searches; the base
	    /// class's ItemView refers to the same view.
	    /// </summary>
	    public readonly View _itemView;
	    public TextView LabelStockSymbol { get; set; }
	    public TextView LabelCompanyName { get; set; }
	    public TextView LabelCriteriaTitle { get; set; }
	    public TextView LabelCriteriaValue { get; set; }
	    public TextView LabelDate { get; set; }
	    public TextView LabelTime { get; set; }
	    public ImageView ImageShowDetailAlert { get; set; }
	    public ConstraintLayout ViewButtonsContainer { get; set; }
	    public ConstraintLayout ViewDateTimeContainer { get; set; }
	    public ImageView ImageDeleteAlert { get; set; }
	    public View ViewBlur { get; set; }
	    public TextView LabelConditionTitle { get; set; }

		public TriggeredAlertItemViewHolder(View itemView) : base(itemView)
		{
			_itemView = itemView;
			// The lookups run in the constructor, so the properties are filled as soon as the
			// holder exists.
			InitComponents();
        }

        private void InitComponents()
        {
	        // The order of the lookups does not matter, because each property depends only on its
	        // own ID.
	        LabelStockSymbol = _itemView.FindViewById<TextView>(Resource.Id.label_stock_symbol);
			LabelCriteriaTitle = _itemView.FindViewById<TextView>(Resource.Id.label_criteria_title);
			LabelCriteriaValue = _itemView.FindViewById<TextView>(Resource.Id.label_criteria_value);
			LabelDate = _itemView.FindViewById<TextView>(Resource.Id.label_date);
	        LabelTime = _itemView.FindViewById<TextView>(Resource.Id.label_time);
			ViewButtonsContainer = _itemView.FindViewById<ConstraintLayout>(Resource.Id.view_buttons_container);
			ViewDateTimeContainer = _itemView.FindViewById<ConstraintLayout>(Resource.Id.view_date_time_container);
			ImageShowDetailAlert = _itemView.FindViewById<ImageView>(Resource.Id.image_show_detail_criteria);
			ImageDeleteAlert = _itemView.FindViewById<ImageView>(Resource.Id.image_delete_criteria);
			ViewBlur = _itemView.FindViewById<View>(Resource.Id.view_blur);
			LabelConditionTitle = _itemView.FindViewById<TextView>(Resource.Id.label_condition_title);
			LabelCompanyName = _itemView.FindViewById<TextView>(Resource.Id.label_company_name);
        }
    }
}
