/*
 * Wraps the watchlist endpoints of the app's API. It adds, lists with paging, removes, updates and
 * reorders watchlists. Each method makes one call through the inherited HTTP helper, with the URL
 * built on the configured base.
 */
using System.Threading.Tasks;
using GartaVel.Core.Configurations;
using GartaVel.Core.Helpers.Interfaces;
using GartaVel.Core.Models.Base;
using GartaVel.Core.Models.Requests;
using GartaVel.Core.Models.Responses;
using GartaVel.Core.Models.ResponseModels;
using GartaVel.Core.Providers.Interfaces;

namespace GartaVel.Core.Providers
{
    public class WatchlistProvider : BaseProvider, IWatchlistProvider
    {
        public WatchlistProvider(IHttpHelper httpHelper) : base(httpHelper) { }

        /// <summary>
        /// The reply body is parsed as a single long value.
        /// </summary>
        public async Task<long> AddWatchlist(RequestAddWatchlistModel watchlist) =>
            await _httpHelper.Post<long>($"{ApiEndpoints.ApiEndpoint}/api/Watchlist/Add", watchlist);

        /// <summary>
        /// Take and offset page the list, so take=10 with offset=10 asks for the second page of
        /// ten.
        /// </summary>
        public async Task<ResponseGetAllWatchlistModel> GetAllWatchlist(long userId, int take, int offset) =>
            await _httpHelper.Get<ResponseGetAllWatchlistModel>(
                $"{ApiEndpoints.ApiEndpoint}/api/Watchlist/GetAll?userId={userId}&take={take}&offset={offset}");

        /// <summary>
        /// Removal is a GET with the id in the query string.
        /// </summary>
        public async Task<ResponceDeleteWatchlistModel> DeleteWatchlist(long watchlistId) =>
            await _httpHelper.Get<ResponceDeleteWatchlistModel>($"{ApiEndpoints.ApiEndpoint}/api/Watchlist/Remove?id={watchlistId}");

        /// <summary>
        /// Posts the changes and reads no response body.
        /// </summary>
        public async Task UpdateWatchlist(RequestUpdateWatchlistModel watchlist) =>
            await _httpHelper.Post($"{ApiEndpoints.ApiEndpoint}/api/Watchlist/Update", watchlist);

        /// <summary>
        /// Sends the requested order in one post and returns the server's base response.
        /// </summary>
        public async Task<BaseResponceModel> ReorderWatchlists(RequestReorderWatchlistsModel reorderWatchlistsModel) =>
           await _httpHelper.Post<BaseResponceModel>(
               $"{ApiEndpoints.ApiEndpoint}/api/Watchlist/reorder",
               reorderWatchlistsModel);
    }
}
