/*
 * A criterion that groups child criteria, so conditions can nest into trees.
 */
using System.Collections.Generic;

namespace Telviren.DataHandling.Interfaces.Queries.Criteria
{
    public interface ICriteriaContainer : ICriterion
    {
        IList<ICriterion> Criteria { get; }
        void Add (ICriterion criterion);
    }
}
