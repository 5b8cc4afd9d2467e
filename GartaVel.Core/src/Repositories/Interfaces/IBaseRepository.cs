/*
 * Declares generic async SQLite access for one table type: all rows, one row by int id, a filtered
 * and ordered list, a single row by predicate, an AsyncTableQuery for composing queries, and
 * insert, update or delete. The new() constraint lets the library create rows.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using SQLite;

namespace GartaVel.Core.Repositories.Interfaces
{
    public interface IBaseRepository<T> where T : class, new()
    {
        Task<List<T>> Get();

        Task<T> Get(int id);

        /// <summary>
        /// TValue is the sort key's type; both expressions default to null.
        /// </summary>
        Task<List<T>> Get<TValue>(
            Expression<Func<T, bool>> predicate = null,
            Expression<Func<T, TValue>> orderBy = null);

        Task<T> Get(Expression<Func<T, bool>> predicate);

        AsyncTableQuery<T> AsQueryable();

        Task<int> Insert(T entity);

        Task<int> Update(T entity);

        Task<int> Delete(T entity);
    }
}
