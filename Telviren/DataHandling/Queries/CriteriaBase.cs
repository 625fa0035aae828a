/*
 * Builds a query for entity type T. Criteria are collected under one root conjunction, and a
 * projection can be set. List and Count pass the builder itself to the persistence provider, which
 * reads Root and Projection from it. Add and SetProjection return the builder, so calls can be
 * chained.
 */
#region Using Directives

using System.Collections.Generic;
using System.Linq;
using Telviren.DataHandling.Interfaces;
using Telviren.DataHandling.Interfaces.Queries;
using Telviren.DataHandling.Interfaces.Queries.Criteria;
using Telviren.DataHandling.Queries.Criteria;
using Telviren.DataHandling.Queries.Projection;

#endregion

namespace Telviren.DataHandling.Queries
{
	public abstract class CriteriaBase<T> : ICriteria<T>
	{
		/// <summary>
		/// Every criterion added goes into this single conjunction; Root exposes it so a visitor
		/// can start from it.
		/// </summary>
		private readonly ICriteriaContainer _root = new Conjuction();
		private readonly IPersistenceProvider _provider;

		public IProjection Projection { get; set; }

		public ICriterion Root { get { return _root; } }

		protected CriteriaBase(IPersistenceProvider provider)
		{
			_provider = provider;
		}

		public IEnumerable<T> List()
		{
			// When no result type is given, the entity type itself is used as the result type.
			return _provider.CriteriaToList<T, T>(this);
		}

		public IEnumerable<TResult> List<TResult>()
		{
			return _provider.CriteriaToList<T, TResult>(this);
		}

		public long Count()
		{
			return _provider.CriteriaCount(this);
		}

		public ICriteria<T> Add(ICriterion criterion)
		{
			_root.Add(criterion);
			return this;
		}

		public ICriteria<T> SetProjection(params IProjection[] projections)
		{
			// A single projection is used as it is, while zero or several are wrapped in a list.
			// For example, SetProjection(a) gives a, SetProjection(a, b) gives a list of two, and
			// SetProjection() gives an empty list. Calling it again replaces the earlier value.
			Projection = projections.Length == 1 ? 
				projections.First() : 
				new ProjectionList(projections);
			return this;
		}
	}
}
