/*
 * Base class for projections that apply an aggregate to an inner projection under an optional
 * alias. Count is the only aggregate kind, and CountProjection uses it. The aggregate and the
 * inner projection are fixed at construction, while Alias can be changed later.
 */
using System;
using Telviren.DataHandling.Interfaces.Queries;

namespace Telviren.DataHandling.Queries.Projection
{
	public abstract class AggregateProjection : IProjection
	{
		public enum AggregateType
		{
			Count
		}

		private readonly AggregateType _aggregate;
		private readonly IProjection _projection;

		public AggregateType Aggregate
		{
			get
			{
				return _aggregate;
			}
		}

		public IProjection Projection
		{
			get
			{
				return _projection;
			}
		}

		public String Alias { get; set; }

		protected AggregateProjection(AggregateType aggregate, IProjection projection, String alias)
		{
			_aggregate = aggregate;
			_projection = projection;
			Alias = alias;
		}
	}
}
