using SQLite;
using GartaVel.Core.Enums;

namespace GartaVel.Core.Models
{
	//Model for saving additional options each watch list item to local database
    public class WatchListModel
    {
		//Watchlist id
        [PrimaryKey]
        public long Id { get; set; }

		//Sort type value for alert items inside
		public SortTypeAlertItemsEnum SortTypeAlertItems { get; set; }
    }
}
