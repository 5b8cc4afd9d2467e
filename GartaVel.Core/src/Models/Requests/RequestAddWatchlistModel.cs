namespace GartaVel.Core.Models.Requests
{
    //Request model for adding watch list
    public class RequestAddWatchlistModel
    {
		//Watch list title
		public string Title { get; set; }

		//User id
		public long UserId { get; set; }
    }
}
