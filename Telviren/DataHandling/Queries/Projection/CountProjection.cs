/*
 * An aggregate projection fixed to Count over the given inner projection; its alias may be null.
 */
using Telviren.DataHandling.Interfaces.Queries;

namespace Telviren.DataHandling.Queries.Projection
{
    public class CountProjection : AggregateProjection
    {
        public CountProjection(IProjection projection, string alias)
			: base(AggregateType.Count, projection, alias)
        {

        }
    }
}
