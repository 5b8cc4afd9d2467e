/*
 * Posts the ids of alerts the user has viewed to the notification mark endpoint and returns the
 * parsed reply. An empty id list is still sent as a request.
 */
using System.Threading.Tasks;
using GartaVel.Core.Configurations;
using GartaVel.Core.Helpers.Interfaces;
using GartaVel.Core.Models;
using GartaVel.Core.Models.Responses;
using GartaVel.Core.Providers.Interfaces;

namespace GartaVel.Core.Providers
{
    public class NotificationProvider : BaseProvider, INotificationProvider
    {
        public NotificationProvider(IHttpHelper httpHelper) : base(httpHelper) { }
        public async Task<ResponceMarkViewedAlertsModel> MarkViewedAlerts(RequestMarkViewedAlertsModel viewedAlerts) =>
            await _httpHelper.Post<ResponceMarkViewedAlertsModel>($"{ApiEndpoints.ApiEndpoint}/api/Notification/mark", viewedAlerts);
    }
}
