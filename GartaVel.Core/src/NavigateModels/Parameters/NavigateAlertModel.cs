/*
 * Passes the ids, alert counts and title that a screen showing an alert receives.
 */
namespace GartaVel.Core.NavigateModels.Parameters
{
    public  class NavigateAlertModel
    {
        public long WatchId { get; set; }
        public long AlertId { get; set; }
        public int AlertsCount { get; set; }
        public int AlertTriggeredCount { get; set; }
        public string Title { get; set; }
    }
}
