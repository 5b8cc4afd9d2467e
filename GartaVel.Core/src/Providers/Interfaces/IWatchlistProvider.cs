/*
 * Declares watchlist operations: paged listing for a user, adding one, which resolves to a long
 * rather than a model, updating, deleting by id, and reordering.
 */
using System.Threading.Tasks;
using GartaVel.Core.Models.Base;
using GartaVel.Core.Models.Requests;
using GartaVel.Core.Models.ResponseModels;
using GartaVel.Core.Models.Responses;

namespace GartaVel.Core.Providers.Interfaces
{
    public interface IWatchlistProvider
    {
        /// <summary>
        /// take and offset page the listing, as in IAlertProvider.GetAllAlerts.
        /// </summary>
        Task<ResponseGetAllWatchlistModel> GetAllWatchlist(long userId, int take, int offset);

        Task<long> AddWatchlist(RequestAddWatchlistModel watchlist);

        Task UpdateWatchlist(RequestUpdateWatchlistModel watchlist);

        Task<ResponceDeleteWatchlistModel> DeleteWatchlist(long watchlistId);

        Task<BaseResponceModel> ReorderWatchlists(RequestReorderWatchlistsModel reorderWatchlistsModel);
    }
}
