/*
 * Reports alert and triggered-alert counts for each watchlist when navigation returns, plus an
 * optional count of triggered alerts not yet read. The per-watchlist list starts empty rather than
 * null.
 */
using System.Collections.Generic;

namespace GartaVel.Core.NavigateModels.Results
{
    public class NavigateResultTriggeredAlertsModel
    {
        public IEnumerable<NavigateResultTriggeredAlertsModelItem> WatchListsCounters { get; set; }
        public int? TriggeredNotReadedAlertsCount { get; set; }

        public NavigateResultTriggeredAlertsModel()
        {
            WatchListsCounters = new List<NavigateResultTriggeredAlertsModelItem>();
        }
    }

    /// <summary>
    /// One watchlist's totals, keyed by WatchlistId.
    /// </summary>
    public class NavigateResultTriggeredAlertsModelItem
    {
        public long WatchlistId { get; set; }
        public int AlertsCount { get; set; }
        public int TriggeredAlertsCount { get; set; }
    }
}
