/*
 * Shared base class for conjunctions and disjunctions that adds nothing to the container.
 */
#region Using Directives

using Telviren.DataHandling.Interfaces.Queries.Criteria;

#endregion

namespace Telviren.DataHandling.Queries.Criteria
{
	public abstract class Junction : CriteriaContainer { }
}
