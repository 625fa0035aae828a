/*
 * A property projection subtype that ProjectionVisitor dispatches separately, as a grouping
 * column.
 */
namespace Telviren.DataHandling.Queries.Projection
{
    public class GroupProjection : PropertyProjection
    {
        public GroupProjection(string name, string alias)
            : base(name, alias)
        {
            
        }
    }
}
