namespace GartaVel.Core.Models.Responses
{ 
	//Server responce model after deleting watch list
	public class ResponceDeleteWatchlistModel
    {
        //Notifications count
        public int NotificationsCount { get; set; }
    }
}
