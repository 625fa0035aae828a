/*
 * A projection that is itself a list of projections; ProjectionVisitor walks it and visits each
 * member in order.
 */
using System.Collections.Generic;
using Telviren.DataHandling.Interfaces.Queries;

namespace Telviren.DataHandling.Queries.Projection
{
	public class ProjectionList : List<IProjection>, IProjection
	{
		public ProjectionList()
		{

		}

		public ProjectionList(IEnumerable<IProjection> projections)
			: base(projections)
		{

		}
	}
}
