/*
 * Provides generic SQLite data access for one entity type, stored in DataBase.db3 in the documents
 * folder. The constructor opens its own async connection and blocks until the table for T exists.
 * Reads can be filtered and ordered. The id lookup returns null when the lookup throws, after
 * writing the message to the console.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq.Expressions;
using System.Threading.Tasks;
using GartaVel.Core.Repositories.Interfaces;
using SQLite;

namespace GartaVel.Core.Repositories
{
    /// <summary>
    /// T needs a public parameterless constructor because SQLite builds rows into new instances.
    /// </summary>
    public class BaseRepository<T> : IBaseRepository<T> where T : class, new()
    {
        SQLiteAsyncConnection db;

        public BaseRepository()
        {
            string dbPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "DataBase.db3");
            db = new SQLiteAsyncConnection(dbPath);
            // Waited for, so a query made straight after construction finds the table.
            db.CreateTableAsync<T>().Wait();
        }

        public AsyncTableQuery<T> AsQueryable() => db.Table<T>();

        public async Task<List<T>> Get() => await db.Table<T>().ToListAsync();

        /// <summary>
        /// Both arguments are optional; with neither, every row is returned in table order.
        /// </summary>
        public async Task<List<T>> Get<TValue>(Expression<Func<T, bool>> predicate = null, Expression<Func<T, TValue>> orderBy = null)
        {
            var tableQuery = db.Table<T>();
            if (predicate != null)
            {
                tableQuery = tableQuery.Where(predicate);
            }

            if (orderBy != null)
            {
                tableQuery = tableQuery.OrderBy(orderBy);
            }

            return await tableQuery.ToListAsync();
        }

        public async Task<T> Get(int id)
        {
            try
            {
                // Looks up the row by primary key and yields null when no row matches.
                return await db.FindAsync<T>(id);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Returns the first row matching the predicate, or null when none does.
        /// </summary>
        public async Task<T> Get(Expression<Func<T, bool>> predicate) => await db.FindAsync<T>(predicate);

        /// <summary>
        /// Insert, Update and Delete return the number of rows affected.
        /// </summary>
        public async Task<int> Insert(T entity) => await db.InsertAsync(entity);

        public async Task<int> Update(T entity) => await db.UpdateAsync(entity);

        public async Task<int> Delete(T entity) => await db.DeleteAsync(entity);
    }
}
