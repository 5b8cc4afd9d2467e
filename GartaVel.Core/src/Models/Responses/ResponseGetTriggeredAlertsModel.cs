using GartaVel.Core.Enums;
using System;
using System.Collections.Generic;

namespace GartaVel.Core.Models.Responses
{
    //Server responce model for triggered alerts
    public class ResponseGetTriggeredAlertsModel
    {
        //Response alert items
        public IEnumerable<ResponseGetTriggeredAlertsModelItem> Alerts { get; set; }
    }
    //Triggered alert item
    public class ResponseGetTriggeredAlertsModelItem
    {
        //Alert id
        public long Id { get; set; }

        //Company symbol
        public string CompanyName { get; set; }

        //Company full name
        public string CompanyFullName { get; set; }

        //Alert type
        public AlertWhenType AlertWhen { get; set; }

        //Alerted value
        public double Value { get; set; }

        //Year high
        public double? YearHigh { get; set; }

        //Year low
        public double? YearLow { get; set; }

        //Change percent
        public string ChangePct { get; set; }

        //Watchlist id
        public long WatchlistId { get; set; }

        //IsTriggered
        public bool IsTriggered { get; set; }

        //Watch list title
        public string WatchlistName { get; set; }

        //Date updated
        public DateTime? DateUpdated { get; set; }
        /// <summary>
        /// Whether the user has seen this triggered alert.
        /// </summary>
        public bool IsViewed { get; set; }
    }
}
