using System;
using System.Collections.Generic;
using GartaVel.Core.Enums;

namespace GartaVel.Core.Models.Responses
{
    //Server responce model for geting all alert items by category
    public class ResponseGetAllAlertModel
    {
        //Alert items
        public IEnumerable<AlertResponseGetAllAlertModelItem> Alerts { get; set; }

        //Alerts count
        public int AlertsCount { get; set; }
        //Triggered alerts count
        public int TriggeredAlertsCount { get; set; }
        //Notifications count
        public int NotificationsCount { get; set; }
    }

    //Alert item
    public class AlertResponseGetAllAlertModelItem
    {
        //Alert id
        public long Id { get; set; }

        /// <summary>
        /// Nullable, so null when the reply has no creation time.
        /// </summary>
        public DateTime? CreatedDateUtc { get; set; }

        //Company symbol
        public string CompanyName { get; set; }

        //Company full name
        public string CompanyFullName { get; set; }

        //Alert type
        public AlertWhenType AlertWhen { get; set; }

        //Alerted value
        public double Value { get; set; }
        /// <summary>
        /// Nullable; null when the server sends no variance for this alert.
        /// </summary>
        public double? Variance { get; set; }

        //Watchlist id
        public long WatchlistId { get; set; }

        //IsTriggered
        public bool IsTriggered { get; set; }

        //Trading info

        //Current price
        public double? Price { get; set; }
        //Change
        public double? DayChange { get; set; }
        //Change percent
        public double? ChangePct { get; set; }
        //Open price
        public double? PriceOpen { get; set; }
        //PreviousClose
        public double? CloseYesterday { get; set; }
        //Volume
        public double? Volume { get; set; }
        //Day high
        public double? DayHigh { get; set; }
        //Day low
        public double? DayLow { get; set; }
        //Year high
        public double? YearHigh { get; set; }
        //Year low
        public double? YearLow { get; set; }
    }
}
