/*
 * Abstract base class for persistence providers. Every operation is left to subclasses except
 * PrepareForType, which adds nothing of its own.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using Telviren.DataHandling.Interfaces;
using Telviren.DataHandling.Interfaces.Queries;

#endregion

namespace Telviren.DataHandling
{
	public abstract class PersistenceProviderBase : IPersistenceProvider
	{
		public void PrepareForType<T>()
		{
			// The single type is wrapped in a one-element list, so subclasses only implement
			// PrepareForTypes and both entry points share one code path.
			PrepareForTypes(new List<Type> {typeof (T)});
		}

		public abstract void Dispose();

		public abstract IEnumerable<TResult> CriteriaToList<T, TResult>(ICriteria<T> criteria);

		public abstract long CriteriaCount<T>(ICriteria<T> criteria);

		public abstract ITransaction BeginTransaction();

		public abstract void DeleteAll<T>();

		public abstract void PrepareForTypes(IEnumerable<Type> types);

		public abstract ICriteria<T> CreateCriteria<T>();

		public abstract T Insert<T>(T entity);

		public abstract long GetLastInsertedId<T>();
	}
}
