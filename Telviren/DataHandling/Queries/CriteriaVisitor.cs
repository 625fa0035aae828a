/*
 * Routes a criterion to the typed Visit overload for its interface. The tests run in a fixed order
 * (Eq, Neq, Conjunction, Disjunction, NearGeometry), and the first match wins. A criterion that
 * matches none of them is silently ignored. Subclasses override the overloads they need.
 */
#region Using Directives

using System;
using Telviren.DataHandling.Interfaces.Queries;
using Telviren.DataHandling.Interfaces.Queries.Criteria;

#endregion

namespace Telviren.DataHandling.Queries
{
	public abstract class CriteriaVisitor : ICriteriaVisitor
	{
		public void Visit(ICriterion child)
		{
			// Order matters only for an object that implements more than one of these interfaces;
			// it then reaches just the earliest overload.
			if (VisitIf<IEqCriterion>(child, Visit)) return;
			if (VisitIf<INeqCriterion>(child, Visit)) return;
			if (VisitIf<IConjunction>(child, Visit)) return;
			if (VisitIf<IDisjunction>(child, Visit)) return;
			VisitIf<INearGeometryCriterion>(child, Visit);
		}

		public virtual void Visit(INeqCriterion neq) {}
		public virtual void Visit(IEqCriterion eq) {}
		/// <summary>
		/// The default junction overloads do nothing, so children are visited only if a subclass
		/// walks them.
		/// </summary>
		public virtual void Visit(IDisjunction disjunction) { }
		public virtual void Visit(IConjunction conjunction) {}
		public virtual void Visit(INearGeometryCriterion criterion) { }

		/// <summary>
		/// Uses an "as" cast to test the type, calls the handler on a match and reports whether it
		/// ran, which lets Visit stop at the first hit.
		/// </summary>
		private bool VisitIf<T>(ICriterion criterion, Action<T> fun) where T : class, ICriterion
		{
			var t = criterion as T;
			if (t != null)
			{
				fun(t);
				return true;
			}

			return false;
		}
	}
}
