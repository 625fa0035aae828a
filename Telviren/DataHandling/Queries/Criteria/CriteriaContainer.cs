/*
 * Holds child criteria in the order they were added. Criteria exposes the live list, so adding
 * through it has the same effect as Add. Subclasses decide how a visitor is dispatched.
 */
#region Using Directives

using System.Collections.Generic;
using Telviren.DataHandling.Interfaces.Queries;
using Telviren.DataHandling.Interfaces.Queries.Criteria;

#endregion

namespace Telviren.DataHandling.Queries.Criteria
{
	public abstract class CriteriaContainer : ICriteriaContainer
	{
		private readonly List<ICriterion> _criteria = new List<ICriterion>();

		public IList<ICriterion> Criteria { get { return _criteria; } }

		public void Add(ICriterion criterion)
		{
			_criteria.Add(criterion);
		}

		public abstract void Accept(ICriteriaVisitor visitor);
	}
}
