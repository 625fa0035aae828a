/*
 * A proximity condition that matches a member's geography within Radius of CompareValue, using its
 * own spatial reference id.
 */
using System.Reflection;
using Telviren.DataHandling.Interfaces.Data;

namespace Telviren.DataHandling.Interfaces.Queries.Criteria
{
    public interface INearGeometryCriterion : ICriterion
    {
        MemberInfo Column { get; }
        IGeography CompareValue { get; }
        double Radius { get; }
        int Srid { get; }
    }
}
