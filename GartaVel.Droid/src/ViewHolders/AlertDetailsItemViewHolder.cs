/*
 * Holds references to the child views of one alert-details row in a RecyclerView, so an adapter
 * can fill them without searching the layout on every bind. The constructor stores the inflated
 * row and at once looks up each child by resource id, assigning the results to public properties.
 * Those properties keep public setters, so callers can replace them. FindViewById returns null for
 * an id missing from the inflated layout, so any property can be null if the row layout lacks that
 * view.
 */
using Android.Support.Constraints;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Microcharts;
using Microcharts.Droid;
using static Android.Resource;
namespace GartaVel.Droid.ViewHolders
{
    public class AlertDetailsItemViewHolder : RecyclerView.ViewHolder
    {
        /// <summary>
        /// The inflated row passed to the constructor, read by InitComponents; the ViewHolder base
        /// also keeps it as ItemView.
        /// </summary>
        readonly View _itemView;

        // Start of Properies 
        public TextView LabelTitle { get; set; }
        /// <summary>
        /// The title, options, table and price-status containers are looked up together as the
        /// row's expandable views.
        /// </summary>
        public ConstraintLayout ViewTitleContainer { get; set; }

        public TextView LabelPriceStatus { get; set; }
        public TextView LabelOpenValue { get; set; }
        public TextView LabelCloseValue { get; set; }
        public TextView LabelVolumeValue { get; set; }
        public TextView LabelHighValue { get; set; }
        public TextView LabelLowValue { get; set; }
        public TextView LabelCompanyName { get; set; }
        public View ViewEditAlert { get; set; }
        public View BGEditView { get; set; }
        public ImageView EditImageView { get; set; }
        public View ViewDeleteAlert { get; set; }
        public ConstraintLayout ViewOptionsContainer { get; set; }
        public ConstraintLayout ViewTableContainer { get; set; }
        public LinearLayout ViewPriceStatusContainer { get; set; }
        public View ViewBlur { get; set; }
        public TextView LabelAlertDescription { get; set; }
        public TextView LabelCreatedDate { get; set; }
        public CardView ExpandedCardContainer { get; set; }
        public ConstraintLayout CompanyNameContainer { get; set; }
        public ConstraintLayout ChartContainer { get; set; }
        public ChartView Chart { get; set; }
        public TextView LabelChartValue { get; set; }
        // End of Properies 

        public AlertDetailsItemViewHolder(View itemView) : base(itemView)
        {
            // Must be assigned before InitComponents runs, because every lookup there reads this
            // field.
            _itemView = itemView;

            InitComponents();
        }

        // Starts of methods
        void InitComponents()
        {
            //Initialize expandable views 
            ViewPriceStatusContainer = _itemView.FindViewById<LinearLayout>(Resource.Id.layout_compan_details_pricestatus_container);
            // Each lookup runs once, at construction. When the holder is recycled for another list
            // item, the same references are reused and only their contents change.
            ViewOptionsContainer = _itemView.FindViewById<ConstraintLayout>(Resource.Id.layout_company_details_options_container);
            ViewTitleContainer = _itemView.FindViewById<ConstraintLayout>(Resource.Id.layout_viewholder_alert_details_title_container);
            ViewTableContainer = _itemView.FindViewById<ConstraintLayout>(Resource.Id.layout_viewholeder_alert_details_data_container);

            // Initialize open price view
            LabelOpenValue = _itemView.FindViewById<TextView>(Resource.Id.label_alert_details_open_value);

            //Initialize close price view
            LabelCloseValue = _itemView.FindViewById<TextView>(Resource.Id.label_alert_details_close_value);

            //Initialize volume view
            LabelVolumeValue = _itemView.FindViewById<TextView>(Resource.Id.label_alert_details_volume_value);

            //Initialize high price view
            LabelHighValue = _itemView.FindViewById<TextView>(Resource.Id.label_alert_details_high_value);

            //Initialize low price view
            LabelLowValue = _itemView.FindViewById<TextView>(Resource.Id.label_alert_details_low_value);

            //Initialize  the ticker label
            LabelTitle = _itemView.FindViewById<TextView>(Resource.Id.label_alert_details_alert_title);

            //Initialize decimal label
            LabelPriceStatus = _itemView.FindViewById<TextView>(Resource.Id.label_alert_details_alert_priceStatus);

            //Initialize company name label
            LabelCompanyName = _itemView.FindViewById<TextView>(Resource.Id.label_alert_details_alert_company);

            // The edit and delete controls are looked up as plain View, so their ids may point at
            // any kind of view in the layout.
            ViewEditAlert = _itemView.FindViewById<View>(Resource.Id.btn_company_details_edit);
            ViewDeleteAlert = _itemView.FindViewById<View>(Resource.Id.btn_company_details_delete);
            ViewBlur = _itemView.FindViewById<View>(Resource.Id.hud_progress_backgorund);
            BGEditView = _itemView.FindViewById<View>(Resource.Id.view_company_details_delete);
            EditImageView = _itemView.FindViewById<ImageView>(Resource.Id.img_edit_icon);
            LabelAlertDescription = _itemView.FindViewById<TextView>(Resource.Id.label_alert_details_alert_description);

            LabelCreatedDate = _itemView.FindViewById<TextView>(Resource.Id.label_alert_details_created_at);
            ChartContainer = _itemView.FindViewById<ConstraintLayout>(Resource.Id.grid_alert_details_chart_container);
            CompanyNameContainer = _itemView.FindViewById<ConstraintLayout>(Resource.Id.layout_alert_details_company_container);
            // The expanded card and chart container are looked up along with the collapsed-row
            // views, so both states of the row come from one inflated layout.
            ExpandedCardContainer = _itemView.FindViewById<CardView>(Resource.Id.view_alert_details_expanded_card_container);

            // Chart is the ChartView from Microcharts.Droid. This holder only looks it up and
            // assigns no chart data.
            Chart = _itemView.FindViewById<ChartView>(Resource.Id.alert_details_chart);
            LabelChartValue = _itemView.FindViewById<TextView>(Resource.Id.label_chart_value);
        }
        //End of methods 
    }
}
