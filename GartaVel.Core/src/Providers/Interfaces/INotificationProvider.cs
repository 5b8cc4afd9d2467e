/*
 * Declares one call that marks alerts as viewed and returns a response model.
 */
using System.Threading.Tasks;
using GartaVel.Core.Models;
using GartaVel.Core.Models.Responses;

namespace GartaVel.Core.Providers.Interfaces
{
    public interface INotificationProvider
    {
        Task<ResponceMarkViewedAlertsModel> MarkViewedAlerts(RequestMarkViewedAlertsModel viewedAlerts);
    }
}
