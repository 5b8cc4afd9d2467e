using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GartaVel.Core.Configurations;
using GartaVel.Core.Enums;
using GartaVel.Core.Helpers.Interfaces;
using GartaVel.Core.Models.Requests;
using GartaVel.Core.Models.Responses;
using GartaVel.Core.Providers.Interfaces;

namespace GartaVel.Core.Providers
{
    /// <summary>
    /// Wraps the alert endpoints of the app's API. It adds, lists, updates and removes alerts,
    /// fetches triggered ones, and looks up company names and rate info. Each method makes one call
    /// through the HTTP helper inherited from BaseProvider, with the URL built on the configured
    /// base. The reply is typed by the generic argument.
    /// </summary>
    public class AlertProvider : BaseProvider, IAlertProvider
    {
        public AlertProvider(IHttpHelper httpHelper) : base(httpHelper) { }

        public async Task<ResponseAddAlertModel> AddAlert(RequestAddAlertModel alert) =>
            await _httpHelper.Post<ResponseAddAlertModel>($"{ApiEndpoints.ApiEndpoint}/api/Alert/Add", alert);

        /// <summary>
        /// Numbers go into the query as they are, and sortType is written as its enum member name.
        /// Take and offset page the list, so take=20 with offset=40 asks for the third page of
        /// twenty.
        /// </summary>
        public async Task<ResponseGetAllAlertModel> GetAllAlerts(
            long watchlistId, long userId,
            SortTypeAlertItemsEnum sortType, int take, int offset) =>
            await _httpHelper.Get<ResponseGetAllAlertModel>($"{ApiEndpoints.ApiEndpoint}/api/Alert/GetAll?" +
                $"watchlistId={watchlistId}&userId={userId}&sortType={sortType}&take={take}&offset={offset}");

        /// <summary>
        /// Posts the changes and expects no response body.
        /// </summary>
        public async Task UpdateAlert(RequestUpdateAlertModel alert) =>
            await _httpHelper.Post($"{ApiEndpoints.ApiEndpoint}/api/Alert/Update", alert);

        /// <summary>
        /// Removal is a GET with the id in the query string, and the reply reports the outcome.
        /// </summary>
        public async Task<ResponceDeleteAlertModel> RemoveAlert(long alertId) =>
             await _httpHelper.Get<ResponceDeleteAlertModel>($"{ApiEndpoints.ApiEndpoint}/api/Alert/Remove?id={alertId}");

        public async Task<ResponseGetTriggeredAlertsModel> GetTriggered(long userId) =>
             await _httpHelper.Get<ResponseGetTriggeredAlertsModel>($"{ApiEndpoints.ApiEndpoint}/api/Alert/GetTriggered?userId={userId}");

        /// <summary>
        /// With no argument, this overload asks for the whole company name list.
        /// </summary>
        public async Task<IEnumerable<ResponseCompanyNameModel>> GetCompanyNames() =>
            await _httpHelper.Get<IEnumerable<ResponseCompanyNameModel>>($"{ApiEndpoints.ApiEndpoint}/api/Alert/GetCompaniesName");

        /// <summary>
        /// The query is escaped, so "A&amp;B" is sent as "A%26B" and stays one value. A null query
        /// makes Uri.EscapeDataString throw before any request is made.
        /// </summary>
        public async Task<IEnumerable<ResponseCompanyNameModel>> GetCompanyNames(string queryCompanyName) =>
            await _httpHelper.Get<IEnumerable<ResponseCompanyNameModel>>($"{ApiEndpoints.ApiEndpoint}/api/Alert/GetCompaniesNameFromQuery?queryCompanyName={Uri.EscapeDataString(queryCompanyName)}");

        /// <summary>
        /// The company name is escaped the same way, so a name containing spaces or &amp; stays one
        /// parameter.
        /// </summary>
        public async Task<ResponseCompanyRateInfoModel> GetCompanyRateInfo(string companyName) =>
            await _httpHelper.Get<ResponseCompanyRateInfoModel>($"{ApiEndpoints.ApiEndpoint}/api/Alert/GetCompanyRateInfo?companyName={Uri.EscapeDataString(companyName)}");
    }
}
