/*
 * Binds a list of stock price alerts into expandable RecyclerView cards. OnCreateViewHolder
 * inflates the card layout, and OnBindViewHolder calls Binding, which fills the card's labels,
 * chart and buttons from the AlertItemModel at that position. The open card is tracked in
 * expandedPosition and previousExpandedPosition, which persist across binds. A row click updates
 * these fields and asks the RecyclerView to rebind the affected rows, so expanding and collapsing
 * happen by rebinding. Triggered alerts are dimmed and grayed, and the condition text comes from
 * GetConditionTitleByAlertWhenType using the _priceStatus labels.
 */
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using GartaVel.Core.Models;
using Microcharts;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Android.Text;
using Android.Text.Style;
using Java.Lang;
using Android.Graphics;
using Android.Support.V4.App;
using Android.Support.V7.Widget.Helper;
using GartaVel.Core.Configurations;
using GartaVel.Core.Enums;
using GartaVel.Core.Extensions;
using GartaVel.Droid.Adapters.Base;
using GartaVel.Droid.CustomViews;
using GartaVel.Droid.Helpers;
using GartaVel.Droid.Listeners;
using GartaVel.Droid.ViewHolders;
using MvvmCross.Platforms.Android.Binding.Views;
using Entry = Microcharts.Entry;

namespace GartaVel.Droid.Adapters
{
    public class AlertAdapter : BaseAdapter<AlertItemModel>
    {
        /// <summary>
        /// Display label for each condition. GetConditionTitleByAlertWhenType looks up only keys
        /// listed here, and it never looks up None.
        /// </summary>
        private readonly Dictionary<AlertWhenType, string> _priceStatus = new Dictionary<AlertWhenType, string>
        {
            { AlertWhenType.None , "None" },
            { AlertWhenType.PriceLessThan , "Price below" },
            { AlertWhenType.PriceGreaterThan , "Price above" },
            { AlertWhenType.PriceLessThan52wkLow , "Price below 52wk low" },
            { AlertWhenType.PriceGreaterThan52wkHigh , "Price above 52wk high" },
            { AlertWhenType.DailyPricePercentUpBy , "Daily % up by" },
            { AlertWhenType.DailyPricePercentDownBy , "Daily % down by" },
            { AlertWhenType.PriceUpByPercent , "Price up by" },
            { AlertWhenType.PriceDownByPercent , "Price down by" }
        };

        /// <summary>
        /// Position whose details panel is open. It is null until the first click, and becomes -1
        /// after the open card is clicked again; -1 matches no row.
        /// </summary>
        private int? expandedPosition;
        /// <summary>
        /// Last position that was bound in the expanded state. A click handler rebinds this row so
        /// the card that was open collapses.
        /// </summary>
        private int? previousExpandedPosition;

        /// <summary>
        /// The context argument is not used; construction is the same as the RecyclerView-only
        /// overload.
        /// </summary>
        public AlertAdapter(Context context, RecyclerView recyclerView) : this(recyclerView)
        {

        }
        private Android.Graphics.Color _textTitleColor = Android.Graphics.Color.Black;
        /// <summary>
        /// Gray used for the title and price line of triggered alerts.
        /// </summary>
        private Android.Graphics.Color _textDefaultColor = new Android.Graphics.Color(112, 112, 112);
        /// <summary>
        /// Green for a positive percent; red, below, is for a negative one. A zero percent keeps
        /// the black title color.
        /// </summary>
        private Android.Graphics.Color _textGreenColor = new Android.Graphics.Color(31, 193, 42);
        private Android.Graphics.Color _textRedColor = Android.Graphics.Color.Red;


        public AlertAdapter(RecyclerView recyclerView) : base(recyclerView)
        {
        }

        /// <summary>
        /// LINQ Count() uses the collection's own count where it has one, and otherwise enumerates
        /// the source.
        /// </summary>
        public override int ItemCount => ItemsSource.Count();

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(GartaVel.Droid.Resource.Layout.item_alert_details, parent, false);

            var viewHolder = new AlertDetailsItemViewHolder(itemView);

            return viewHolder;
        }
        /// <summary>
        /// Runs synchronously and returns an already completed task, so the unawaited call in
        /// OnBindViewHolder finishes all setup before returning. Holders are recycled, so every
        /// visibility, alpha, listener and text is set on each call for both states; otherwise a
        /// previous item's values would carry over.
        /// </summary>
        public Task Binding(RecyclerView.ViewHolder holder, int position)
        {
            var itemHolder = holder as AlertDetailsItemViewHolder;
            var item = ItemsSource.ElementAt(position);

            // The comparison is false while the nullable field is null or -1.
            var isExpanded = position == expandedPosition;
            itemHolder.ExpandedCardContainer.Visibility = isExpanded ? ViewStates.Visible : ViewStates.Gone;
            holder.ItemView.Activated = isExpanded;
            if (isExpanded)
            {
                previousExpandedPosition = position;
            }

            // isExpanded is captured at bind time. Example: card 2 is open and card 5 is tapped;
            // expandedPosition becomes 5, and rows 2 (now collapsed) and 5 (now open) are rebound.
            // Tapping card 2 again sets -1, rebinds row 2, and returns before a second rebind of
            // the same row.
            itemHolder.ItemView.SetOnClickListener(new ClickListener(() =>
            {
                expandedPosition = isExpanded ? -1 : position;
                if (previousExpandedPosition != null)
                {
                    NotifyItemChanged(previousExpandedPosition.Value);
                }
                if (previousExpandedPosition != null && previousExpandedPosition == position)
                    return;
                NotifyItemChanged(position);
            }));

            // Reset here and set again from ButtonsVisible below, so a recycled holder cannot keep
            // another item's blur.
            itemHolder.ViewBlur.Visibility = ViewStates.Gone;
            // Triggered alerts fade these content areas to 15% opacity. Untriggered ones get full
            // opacity back, which recycled holders need.
            itemHolder.ViewTitleContainer.Alpha = item.IsTriggered ? 0.15f : 1;
            itemHolder.ViewTableContainer.Alpha = item.IsTriggered ? 0.15f : 1;
            itemHolder.LabelAlertDescription.Alpha = item.IsTriggered ? 0.15f : 1;
            itemHolder.LabelCreatedDate.Alpha = item.IsTriggered ? 0.15f : 1;
            itemHolder.ChartContainer.Alpha = item.IsTriggered ? 0.15f : 1;
            itemHolder.CompanyNameContainer.Alpha = item.IsTriggered ? 0.15f : 1;

            #region LabelTitle
            // The title goes on the first line, then price, signed change and signed percent. The
            // three-section pattern prints "+1.25", "-0.40" or "0.00". So a price of 101.5 with a
            // change of 1.25 and a percent of 1.25 reads "101.50 +1.25 (+1.25%)".
            var title = new SpannableString(string.Format("{0}\n{1:0.00} {2:+#0.00;-#0.00;0.00} ({3:+#0.00;-#0.00;0.00}%)",
                item.Title,
                item.CurrentStockPrice.RoundDown(2),
                item.StockChange.RoundDown(2),
                item.Percent.RoundDown(2)));

            // Color for the second line: black when Percent is zero and green or red by sign. The
            // last check makes it gray for any triggered alert, whatever the sign.
            var color = _textTitleColor;

            if (item.IsTriggered == false && item.Percent > 0)
            {
                color = _textGreenColor;
            }

            if (item.IsTriggered == false && item.Percent < 0)
            {
                color = _textRedColor;
            }

            if (item.IsTriggered == true)
            {
                color = _textDefaultColor;
            }

            itemHolder.LabelCompanyName.Text = item.CompanyFullName;
            var colorSpan = new ForegroundColorSpan(color);
            // The span starts at Title.Length, so it covers the newline and the price line. The
            // title itself keeps the TextView color set further down.
            title.SetSpan(colorSpan, item.Title.Length, title.Length(), SpanTypes.ExclusiveExclusive);
            itemHolder.LabelTitle.TextFormatted = title;
            #endregion

            #region Additinal values
            var openValue = string.Format("{0:0.00}", item.Open.RoundDown(2));
            itemHolder.LabelOpenValue.Text = openValue;

            var closeValue = string.Format("{0:0.00}", item.Close.RoundDown(2));
            itemHolder.LabelCloseValue.Text = closeValue;

            var highValue = string.Format("{0:0.00}", item.High.RoundDown(2));
            itemHolder.LabelHighValue.Text = highValue;

            var lowValue = string.Format("{0:0.00}", item.Low.RoundDown(2));
            itemHolder.LabelLowValue.Text = lowValue;

            // A null volume becomes zero. Because this pattern has only # placeholders, zero
            // prints as an empty string, while 1234567 prints as "1,234,567".
            var volumeValue = string.Format("{0:#,###,###.##}", item.Volume.GetValueOrDefault());
            itemHolder.LabelVolumeValue.Text = volumeValue;
            #endregion

            #region LabelAlertDescription
            var alertConditionTitle = GetConditionTitleByAlertWhenType(item);

            // Only the condition text after the "Alert: " prefix is bold.
            SpannableString alertDescription = new SpannableString("Alert: " + alertConditionTitle);
            StyleSpan boldSpan = new StyleSpan(Android.Graphics.TypefaceStyle.Bold);
            alertDescription.SetSpan(boldSpan, "Alert: ".Length, alertDescription.Length(), SpanTypes.ExclusiveExclusive);
            itemHolder.LabelAlertDescription.TextFormatted = alertDescription;
            #endregion

            #region LabelCreatedDate
            // The stored UTC time is shifted to device local time, so the shown day can differ
            // from the UTC day. Invariant culture fixes the month abbreviation whatever the device
            // locale. A null date shows only the prefix.
            var createdDate = item.CreatedDateUtc != null ? string.Format(CultureInfo.InvariantCulture, "Created: {0:MMM dd, yyyy}",
                item.CreatedDateUtc.Value.ToLocalTime()) : "Created:  ";

            itemHolder.LabelCreatedDate.Text = createdDate;
            #endregion

            #region ViewDeleteAlert
            // The listener is built from the item's delete command and HideLastItemSelected. It is
            // replaced on every bind so it always refers to the current item.
            itemHolder.ViewDeleteAlert.SetOnClickListener(new OnClickListenerHelper(item.DeleteAlertCommand, HideLastItemSelected));
            #endregion

            // Sets the base color for the whole title; the span above overrides it for the price
            // line.
            itemHolder.LabelTitle.SetTextColor(item.IsTriggered ? _textDefaultColor : _textTitleColor);

            #region ViewEditAlert
            // Invisible rather than Gone, so a triggered alert with its buttons shown keeps the
            // edit slot's space while hiding it.
            itemHolder.EditImageView.Visibility = item.IsTriggered && item.ButtonsVisible ? ViewStates.Invisible : ViewStates.Visible;

            itemHolder.BGEditView.Visibility = item.IsTriggered && item.ButtonsVisible ? ViewStates.Invisible : ViewStates.Visible;

            itemHolder.ViewEditAlert.Visibility = item.IsTriggered && item.ButtonsVisible ? ViewStates.Invisible : ViewStates.Visible;
            itemHolder.ViewEditAlert.SetOnClickListener(new OnClickListenerHelper(item.EditOrDetalsAlertCommand, HideLastItemSelected));
            #endregion
            #region ViewOptionsContainer
            itemHolder.ViewOptionsContainer.Visibility = item.ButtonsVisible ? ViewStates.Visible : ViewStates.Gone;
            // The blur shows only behind the buttons of untriggered alerts; triggered cards are
            // already faded.
            itemHolder.ViewBlur.Visibility = item.ButtonsVisible && !item.IsTriggered ? ViewStates.Visible : ViewStates.Gone;
            #endregion

            // A new DonutChart is built on each bind from ChartData. Its background has alpha 0,
            // so the card shows through.
            itemHolder.Chart.Chart = new DonutChart() { Entries = item.ChartData };
            ((itemHolder.Chart.Chart) as DonutChart).HoleRadius = Constants.Charts.ChartHoleRadius;
            itemHolder.Chart.Chart.BackgroundColor = new SkiaSharp.SKColor(0, 0, 0, 0);

            // Shows Variance with a % suffix only when it has a finite value. Null, NaN and
            // infinities leave the label empty.
            itemHolder.LabelChartValue.Text = item.Variance.HasValue && double.IsInfinity(item.Variance.Value) != true && double.IsNaN(item.Variance.Value) != true ? $"{item.Variance.Value}%" : string.Empty;

            return Task.FromResult(0);
        }


        /// <summary>
        /// Examples: DailyPricePercentUpBy with an AlertPrice of 5 gives "Daily % up by 5% or
        /// more", and PriceDownByPercent gives "Price down by 5%". PriceGreaterThan with 12.5 gives
        /// "Price above 12.50". The 52-week conditions give the label alone, and None or any other
        /// value gives an empty string.
        /// </summary>
        string GetConditionTitleByAlertWhenType(AlertItemModel model)
        {
            if (model.AlertWhen == AlertWhenType.PriceLessThan52wkLow || model.AlertWhen == AlertWhenType.PriceGreaterThan52wkHigh)
            {
                { return _priceStatus[model.AlertWhen]; }
            }

            else if (model.AlertWhen == AlertWhenType.DailyPricePercentUpBy || model.AlertWhen == AlertWhenType.DailyPricePercentDownBy)
            {
                return string.Format("{0} {1}{2}", _priceStatus[model.AlertWhen], model.AlertPrice, "% or more");
            }
            else if (model.AlertWhen == AlertWhenType.PriceDownByPercent || model.AlertWhen == AlertWhenType.PriceUpByPercent)
            {
                return string.Format("{0} {1}{2}", _priceStatus[model.AlertWhen], model.AlertPrice, "%");
            }
            else if (model.AlertWhen == AlertWhenType.PriceGreaterThan || model.AlertWhen == AlertWhenType.PriceLessThan)
            {
                return string.Format("{0} {1:0.00}", _priceStatus[model.AlertWhen], model.AlertPrice);

            }

            return string.Empty;
        }
        /// <summary>
        /// The base adapter binds first, then the card is filled.
        /// </summary>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);
            Binding(holder, position);
        }
    }
}
