using System.Collections.Generic;

namespace GartaVel.Core.Models.Responses
{ 
    //Server responce model after viewed alerts
    public class ResponceMarkViewedAlertsModel
    {
        /// <summary>
        /// Starts the id list empty so a reply without ids gives an empty list instead of null.
        /// </summary>
        public ResponceMarkViewedAlertsModel()
        {
            ViewedAlertsIds = new List<long>();
        }

        //Viewed alerts ids
        public IEnumerable<long> ViewedAlertsIds { get; set; }
    }
}
