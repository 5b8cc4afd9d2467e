/*
 * Returned after adding an alert: the alert itself together with alert and triggered counts.
 */
using GartaVel.Core.Models;

namespace GartaVel.Core.NavigateModels.Results
{
    public class NavigationResultAddAlertModel
    {
        public int AlertsCount { get; set; }
        public int TriggeredAlertsCount { get; set; }
        public AlertItemModel Alert { get; set; }
    }
}
