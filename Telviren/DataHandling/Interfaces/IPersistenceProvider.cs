/*
 * Typed persistence contract that builds criteria per entity type, inserts, counts, lists through
 * a projection, deletes all rows and opens transactions; disposing it releases the provider.
 */
using System;
using System.Collections.Generic;
using Telviren.DataHandling.Interfaces.Queries;

namespace Telviren.DataHandling.Interfaces
{
    public interface IPersistenceProvider : IDisposable
    {
        ICriteria<T> CreateCriteria<T> ();
        void PrepareForType<T> ();
        T Insert<T>(T entity);
        long GetLastInsertedId<TEntity> ();
        IEnumerable<TResult> CriteriaToList<T, TResult> (ICriteria<T> criteria);
        long CriteriaCount<T> (ICriteria<T> criteria);
        ITransaction BeginTransaction ();
        void DeleteAll<T> ();
    }
}
