/*
 * An inequality condition between a named left side and a value.
 */
using System;

namespace Telviren.DataHandling.Interfaces.Queries.Criteria
{
    public interface INeqCriterion : ICriterion
    {
        string Lhs { get; }
        Object Rhs { get; }
    }
}
