namespace GartaVel.Core.Models.Requests
{
    //Request model for updating the watch list
    public class RequestUpdateWatchlistModel
    {
		//Id
		public long Id { get; set; }
		//Title
		public string Title { get; set; }
    }
}
