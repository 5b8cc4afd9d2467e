using GartaVel.Core.Enums;

namespace GartaVel.Core.Models.Requests
{
    //Request model for adding alert
	public class RequestAddAlertModel
    {
		//Company symbol
		public string CompanyName { get; set; }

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
        /// <summary>
        /// Company details sent with the alert; its fields are text, not numbers.
        /// </summary>
        public SymbolInfoModel SymbolInfo { get; set; }
    }

    //Model for company object
    public class SymbolInfoModel
    {
        //Company symbol
        public string Symbol { get; set; }

        //Company full name
        public string Name { get; set; }

        //Open price
        public string Open { get; set; }

        //High price
        public string High { get; set; }

        //Low price
        public string Low { get; set; }

        //Coerrent price
        public string Price { get; set; }

        //Volume
        public string Volume { get; set; }

        //Previous close
        public string PreviousClose { get; set; }

        //Day change
        public string Change { get; set; }

        //Change percent
        public string ChangePercent { get; set; }
    }
}
