/*
 * An equality condition between a named left side and a value.
 */
using System;

namespace Telviren.DataHandling.Interfaces.Queries.Criteria
{
    public interface IEqCriterion : ICriterion
    {
        string Lhs { get; }
        Object Rhs { get; }
    }
}
