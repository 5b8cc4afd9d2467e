using System.Collections.Generic;
namespace GartaVel.Core.Models.ResponseModels
{ 
	//Server responce model for geting all watch list items
	public class ResponseGetAllWatchlistModel
    {
		//All notifications count for current user
		public int NotificationsCount { get; set; }
		//Collection of watch list items
		public IEnumerable<WatchlistResponseGetAllWatchlistModelItem> Watchlists { get; set; }
    }

    /// <summary>
    /// One watch list row; counts are copied into WatchlistItemModel.
    /// </summary>
    public class WatchlistResponseGetAllWatchlistModelItem
    {
        //Watch list id
        public long Id { get; set; }
        //Watch list title
        public string Title { get; set; }
        //Alerts count
        public int AlertsCount { get; set; }
        //Triggered alerts count
        public int TriggeredCount { get; set; }
    }
}
