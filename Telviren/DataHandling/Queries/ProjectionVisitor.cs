/*
 * Routes a projection to a typed overload, testing aggregate, group and list in that order. Lists
 * are expanded by visiting each element, and nested lists recurse. A plain PropertyProjection
 * matches no test and is skipped.
 */
#region Using Directives

using System;
using Telviren.DataHandling.Interfaces.Queries;
using Telviren.DataHandling.Queries.Projection;

#endregion

namespace Telviren.DataHandling.Queries
{
	public abstract class ProjectionVisitor
	{
		public void Visit(IProjection projection)
		{
			if (VisitIf<AggregateProjection>(projection, Visit)) return;

			if (VisitIf<GroupProjection>(projection, Visit)) return;

			VisitIf<ProjectionList>(projection, Visit);
		}

		/// <summary>
		/// The default does nothing and does not descend into the aggregate's inner projection.
		/// </summary>
		public virtual void Visit(AggregateProjection projection) { }
		public virtual void Visit(GroupProjection projection) { }
		/// <summary>
		/// This overload is not virtual, so the list walk itself cannot be overridden; each element
		/// goes back through the dispatching Visit.
		/// </summary>
		public void Visit(ProjectionList projectionList)
		{
			foreach (var projection in projectionList)
			{
				Visit(projection);
			}
		}

		private bool VisitIf<T>(IProjection projection, Action<T> fun) where T : class, IProjection
		{
			var t = projection as T;
			if (t != null)
			{
				fun(t);
				return true;
			}

			return false;
		}
	}
}
