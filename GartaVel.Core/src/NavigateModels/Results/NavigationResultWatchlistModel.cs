/*
 * Returned from a watchlist screen with its id, alert and triggered counts, and an optional
 * notification count.
 */
namespace GartaVel.Core.NavigateModels.Results
{
    public class NavigationResultWatchlistModel
    {
        public long WatchlistId { get; set; }
        public int AlertCount { get; set; }
        public int TriggeredCount { get; set; }
        public int? NotificationsCount { get; set; }
    }
}
