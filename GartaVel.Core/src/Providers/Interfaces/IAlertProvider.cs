/*
 * Declares remote alert operations: sorted, paged listing within a user's watchlist, a user's
 * triggered alerts, add, update and remove, company name lookups, and rate info for one company.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GartaVel.Core.Enums;
using GartaVel.Core.Models.Requests;
using GartaVel.Core.Models.Responses;

namespace GartaVel.Core.Providers.Interfaces
{
    public interface IAlertProvider
    {
        /// <summary>
        /// take and offset select one page of results, ordered by sortType.
        /// </summary>
        Task<ResponseGetAllAlertModel> GetAllAlerts(long watchlistId, long userId, SortTypeAlertItemsEnum sortType, int take, int offset);

        Task<ResponseGetTriggeredAlertsModel> GetTriggered(long userId);

        Task<ResponseAddAlertModel> AddAlert(RequestAddAlertModel alert);

        Task<IEnumerable<ResponseCompanyNameModel>> GetCompanyNames();

        /// <summary>
        /// Overload that narrows the lookup by a query string; the parameterless form above takes
        /// no filter.
        /// </summary>
        Task<IEnumerable<ResponseCompanyNameModel>> GetCompanyNames(string queryCompanyName);

        Task UpdateAlert(RequestUpdateAlertModel alert);

        Task<ResponseCompanyRateInfoModel> GetCompanyRateInfo(string companyName);

        Task<ResponceDeleteAlertModel> RemoveAlert(long alertId);
    }
}
