using System.Collections.Generic;

namespace GartaVel.Core.Models.Requests
{ 
	//Request model for reordering watchlists
	public class RequestReorderWatchlistsModel
    {
        /// <summary>
        /// Starts the id list empty so a request built without ids sends an empty list instead of
        /// null.
        /// </summary>
        public RequestReorderWatchlistsModel()
        {
            ReorderedWatchlistsIds = new List<long>();
        }

        //User id
        public long UserId { get; set; }

        //Reordered watchlists ids
        public IEnumerable<long> ReorderedWatchlistsIds { get; set; }
    }
}
