using System;
using GartaVel.Core.Enums;

namespace GartaVel.Core.Models.Responses
{
    //Server response model for adding alert
	public class ResponseAddAlertModel
    {
        //Id
        public long Id { get; set; }

		/// <summary>
		/// Holds the company symbol, as in RequestAddAlertModel.
		/// </summary>
		public string CompanyName { get; set; }

		/// <summary>
		/// Company full name.
		/// </summary>
		public string CompanyFullName { get; set; }

        /// <summary>
        /// Alert type
        /// </summary>
        public AlertWhenType AlertWhen { get; set; }

        /// <summary>
        /// Alerted value
        /// </summary>
        public double Value { get; set; }

        //Watchlist id
        public long WatchlistId { get; set; }

        //Company Info
        public ResponseGetCompanyTradingInfoAlertView CompanyInfo { get; set; }
        
        //Alerts count
        public int AlertsCount { get; set; }
        //Triggered alerts count
        public int TriggeredAlertsCount { get; set; }

        /// <summary>
        /// Nullable, so null when the reply has no creation time.
        /// </summary>
        public DateTime? CreatedDateUtc { get; set; }
    }

    //Server reqponse model for getting the alert item trading info
    public class ResponseGetCompanyTradingInfoAlertView
    {
        //Current price
        public double? Price { get; set; }

        //Change
        public double? Day_change { get; set; }

        //Change percent
        public double? Change_pct { get; set; }

        //Open price
        public double? Price_open { get; set; }

        //PreviousClose
        public double? Close_yesterday { get; set; }

        //Volume
        public int? Volume { get; set; }

        //Day high
        public double? Day_high { get; set; }

        //Day low
        public double? Day_low { get; set; }

        //Week high
        public double? Week_high { get; set; }

        //Week low
        public double? Week_low { get; set; }
    }

    //Model for company name
    public class ResponseCompanyNameModel
    {
        //Company symbol
        public string Symbol { get; set; }

        //Company full name
        public string Name { get; set; }
    }

    //Model for trading rate and name
    public class ResponseCompanyRateInfoModel
    {
        //Coerrent company price
        public double Price { get; set; }

        //Change percent
        public double? Change_pct { get; set; }

        //Day change
        public double? Day_change { get; set; }
        /// <summary>
        /// Company full name.
        /// </summary>
        public string Name { get; set; }
    }
}
