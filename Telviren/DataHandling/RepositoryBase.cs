/*
 * Base classes for repositories that keep the persistence provider given at construction for
 * subclasses to use. The generic form adds only the IRepository<T> contract and passes the
 * provider through.
 */
#region Using Directives

using Telviren.DataHandling.Interfaces;

#endregion

namespace Telviren.DataHandling
{
	public abstract class RepositoryBase : IRepository
	{
		/// <summary>
		/// The private setter means this is assigned only by the constructor.
		/// </summary>
		protected IPersistenceProvider PersistenceProvider { get; private set; }

		protected RepositoryBase(IPersistenceProvider persistenceProvider)
		{
			PersistenceProvider = persistenceProvider;
		}
	}

	public abstract class RepositoryBase<T> : RepositoryBase, IRepository<T>
	{
		protected RepositoryBase(IPersistenceProvider persistenceProvider)
			: base(persistenceProvider)
		{
		}
	}
}
