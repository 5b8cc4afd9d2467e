/*
 * Stores watchlists locally, choosing insert or update by whether the id already exists.
 */
using System.Threading.Tasks;
using GartaVel.Core.Models;
using GartaVel.Core.Repositories.Interfaces;

namespace GartaVel.Core.Repositories
{
    public class WatchListsRepository : BaseRepository<WatchListModel>, IWatchListsRepository
    {
        public WatchListsRepository()
        {
        }

        public async Task<int> InsertOrUpdate(WatchListModel entity)
        {
            // The id is cast to int for the key lookup, and a null result, including one from a
            // lookup error, leads to insert.
            var dbWatchListEntity = await Get((int)entity.Id);
            if (dbWatchListEntity == null)
            {
                return await Insert(entity);
            }

            return await Update(entity);
        }
    }
}
