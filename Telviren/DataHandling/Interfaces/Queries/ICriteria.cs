/*
 * Criteria form a tree that a visitor walks: each criterion's Accept hands it to the visitor,
 * which has one overload per criterion kind, so a backend can turn the tree into its own query.
 */
using System.Collections.Generic;

namespace Telviren.DataHandling.Interfaces.Queries
{
    public interface ICriteriaVisitor
    {
        void Visit (ICriterion criterion);
        void Visit (Telviren.DataHandling.Interfaces.Queries.Criteria.IEqCriterion eq);
        void Visit (Telviren.DataHandling.Interfaces.Queries.Criteria.INeqCriterion eq);
        void Visit (Telviren.DataHandling.Interfaces.Queries.Criteria.IDisjunction disjunction);
        void Visit (Telviren.DataHandling.Interfaces.Queries.Criteria.IConjunction conjunction);
        void Visit (Telviren.DataHandling.Interfaces.Queries.Criteria.INearGeometryCriterion criterion);
    }

    public interface ICriteria<T>
    {
        ICriterion Root { get; }
        IProjection Projection { get; set; }

        /// <summary>
        /// Returns an ICriteria&lt;T&gt;, so Add and SetProjection calls can be chained.
        /// </summary>
        ICriteria<T> Add(ICriterion criterion);
        IEnumerable<T> List();
        IEnumerable<TResult> List<TResult>();
        long Count ();
        ICriteria<T> SetProjection(params IProjection[] projections);
    }

    public interface ICriterion
    {        
        void Accept (ICriteriaVisitor visitor);
    }
}
