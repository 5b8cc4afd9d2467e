/*
 * Carries the alert ids to mark as viewed; the list starts empty rather than null.
 */
using System.Collections.Generic;

namespace GartaVel.Core.Models
{
    public class RequestMarkViewedAlertsModel
    {
        public IEnumerable<long> AlertsIds { get; set; }
        public RequestMarkViewedAlertsModel()
        {
            AlertsIds = new List<long>();
        }
    }
}
