/*
 * Lists triggered alerts: each row shows the stock symbol, the company name, a red description of
 * the alert condition, and either the last update time or, when swiped open, a blur with detail
 * and delete buttons. Binding a row also marks its alert as viewed through the model's callback,
 * so an alert counts as seen once its row is bound. The file also defines OnScrollListener, which
 * the adapter attaches to its recycler and exposes through ScrollListener; it raises ScrollChanged
 * on the first scroll callback and each time scrolling comes to rest.
 */
using System.Linq;
using Android.Support.V7.Widget;
using Android.Views;
using GartaVel.Core.Enums;
using GartaVel.Core.Models;
using GartaVel.Droid.Adapters.Base;
using GartaVel.Droid.Helpers;
using GartaVel.Droid.Interfaces;
using GartaVel.Droid.ViewHolders;
using System.Threading.Tasks;
using Android.Graphics;
using System;

namespace GartaVel.Droid.Adapters
{
	public class TriggeredAlertAdapter : BaseAdapter<TriggeredAlertItemModel>
    {
        #region Fields / Properties
        private Android.Support.V7.Widget.RecyclerView _alertsRecyclerView;
        private OnScrollListener _onScrollListener;

        /// <summary>
        /// Reads ItemsSource each time, so it must be set before the recycler asks for rows.
        /// </summary>
        public override int ItemCount => ItemsSource.Count();

        public OnScrollListener ScrollListener 
        {
            get { return _onScrollListener; }
        }

        private Color _alertCriteriaColor = Color.Red;
        #endregion
        #region Constructor
        public TriggeredAlertAdapter(RecyclerView recyclerView) : base(recyclerView)
        {
            _alertsRecyclerView = recyclerView;
            _onScrollListener = new OnScrollListener();
            _alertsRecyclerView.AddOnScrollListener(_onScrollListener);
        }
        #endregion

        #region Override methods
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.cell_triggered_alert_item, parent, false);
            var viewHolder = new TriggeredAlertItemViewHolder(itemView);
            return viewHolder;
        }

        /// <summary>
        /// Runs synchronously and returns an already completed task. The date and time labels show
        /// when the row is closed, the blur and buttons when it is open.
        /// </summary>
        public Task Binding(RecyclerView.ViewHolder holder, int position)
        {
            var viewHolder = (TriggeredAlertItemViewHolder)holder;
            var model = ItemsSource.ElementAt(position);

            viewHolder.LabelStockSymbol.Text = model.CompanyName;
            viewHolder.LabelCompanyName.Text = model.CompanyFullName;
			viewHolder.LabelCriteriaTitle.SetTextColor(_alertCriteriaColor);
            string criteriaDescription = GetCriteriaDescriptionByAlertItem(model);
			viewHolder.LabelCriteriaValue.Text = criteriaDescription;
            viewHolder.ViewBlur.Visibility = model.ButtonsVisible ? ViewStates.Visible : ViewStates.Gone; 
            viewHolder.ViewButtonsContainer.Visibility = model.ButtonsVisible ? ViewStates.Visible : ViewStates.Gone;
			viewHolder.ViewDateTimeContainer.Visibility = model.ButtonsVisible ? ViewStates.Gone : ViewStates.Visible;
			// Each bind attaches new listeners that pair the model's command with
			// HideLastItemSelected.
			viewHolder.ImageShowDetailAlert.SetOnClickListener(new OnClickListenerHelper(model.EditOrDetalsAlertCommand, HideLastItemSelected));
            viewHolder.ImageDeleteAlert.SetOnClickListener(new OnClickListenerHelper(model.DeleteAlertCommand, HideLastItemSelected));
            // Shows "N/A" without a DateUpdated; otherwise the local date as abbreviated month,
            // two-digit day and four-digit year.
            viewHolder.LabelDate.Text = !model.DateUpdated.HasValue ? "N/A" : string.Format("{0:MMM dd, yyyy}", model.DateUpdated.Value.ToLocalTime());
			// Appends the zone name in force at that time, e.g. "09:30AM" followed by the
			// daylight-saving name in summer and the standard name in winter.
			viewHolder.LabelTime.Text = !model.DateUpdated.HasValue ? "N/A" : string.Format("{0:hh:mmtt} {1} ", model.DateUpdated.Value.ToLocalTime(),
				TimeZoneInfo.Local.IsDaylightSavingTime(model.DateUpdated.Value.ToLocalTime()) ? TimeZoneInfo.Local.DaylightName : TimeZoneInfo.Local.StandardName);
			return Task.FromResult(0);
        }

		/// <summary>
		/// Maps AlertWhen to a sentence, e.g. PriceGreaterThan with Value 12.5 for XYZ gives "XYZ
		/// is greater than 12.50"; the 52-week types show no number, and any other type gives an
		/// empty string.
		/// </summary>
		string GetCriteriaDescriptionByAlertItem(TriggeredAlertItemModel model) 
        {
            string description = (string.Empty);

			if (model.AlertWhen == AlertWhenType.PriceGreaterThan)
            {
                description = model.CompanyName + " is greater than " + string.Format("{0:0.00}", model.Value);
                return description;
			}

			if (model.AlertWhen == AlertWhenType.PriceGreaterThan52wkHigh)
			{
				description = model.CompanyName + " is greater than 52-week high";
				return description;
			}

			if (model.AlertWhen == AlertWhenType.PriceLessThan)
			{
				description = model.CompanyName + " is less than " + string.Format("{0:0.00}", model.Value);
				return description;
			}

			if (model.AlertWhen == AlertWhenType.PriceLessThan52wkLow)
			{
				description = model.CompanyName + " is less than 52-week low";
				return description;
			}

			if (model.AlertWhen == AlertWhenType.DailyPricePercentUpBy)
			{
				description = model.CompanyName + " is up today by " + string.Format("{0:0.00}", model.Value) + "% or more";
				return description;
			}

			if (model.AlertWhen == AlertWhenType.DailyPricePercentDownBy)
            {
				description = model.CompanyName + " is down today by " + string.Format("{0:0.00}", model.Value) + "% or more";
				return description;
			}

			if (model.AlertWhen == AlertWhenType.PriceUpByPercent)
			{
				// The 0.0# format keeps one or two decimals: 5 gives "5.0%" and 2.346 gives
				// "2.35%".
				description = model.CompanyName + " is up by " + string.Format("{0:0.0#}", model.Value) + "%";
				return description;
			}

			if (model.AlertWhen == AlertWhenType.PriceDownByPercent)
			{
				description = model.CompanyName + " is down by " + string.Format("{0:0.0#}", model.Value) + "%";
				return description;
			}
            return description;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            base.OnBindViewHolder(holder, position);
            // Binding's task is already complete, so it is not awaited; the alert is then marked
            // as viewed.
            Binding(holder, position);
            RegisterAlertAsWatched(position);
        }

        private void RegisterAlertAsWatched(int position)
        {
            // ElementAtOrDefault yields null for an out-of-range position, which, like an already
            // read alert, skips the callback.
            var model = ItemsSource.ElementAtOrDefault(position);
            if (model == null || model.IsNotificationReaded)
            {
                return;
            }

			model.MarkAsViewed?.Invoke(model);
        }

        public override void OnViewAttachedToWindow(Java.Lang.Object holder)
        {
            base.OnViewAttachedToWindow(holder);
        }
        #endregion
    }

    #region Class OnScrollListener
    /// <summary>
    /// Turns RecyclerView scroll callbacks into one ScrollChanged event with no arguments.
    /// </summary>
    public class OnScrollListener : RecyclerView.OnScrollListener
    {
        #region Fields / Properties
        private bool isInitialized;
        #endregion

        #region ScrollChanged Event
        public event Action ScrollChanged;
        #endregion

        #region Constructor
        public OnScrollListener() : base() { }
        #endregion

        #region Override Methods
        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            // Only the first OnScrolled call raises the event; later ones do nothing, since
            // isInitialized never resets.
            if (!isInitialized) 
            {
                ScrollChanged?.Invoke();
                isInitialized = true;
			}
        }

        public override void OnScrollStateChanged(RecyclerView recyclerView, int newState)
        {
            base.OnScrollStateChanged(recyclerView, newState);

            // Idle means scrolling has stopped, so the event fires once at the end of each drag or
            // fling.
            if (newState == RecyclerView.ScrollStateIdle)
            {
                ScrollChanged?.Invoke();
            }
        }
        #endregion
    }

    #endregion
}
