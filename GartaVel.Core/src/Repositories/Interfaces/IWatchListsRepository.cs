/*
 * Adds an insert-or-update call for watchlist rows on top of the base repository.
 */
using System.Threading.Tasks;
using GartaVel.Core.Models;

namespace GartaVel.Core.Repositories.Interfaces
{
    public interface IWatchListsRepository : IBaseRepository<WatchListModel>
    {
        Task<int> InsertOrUpdate(WatchListModel entity);
    }
}
