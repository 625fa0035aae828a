/*
 * A junction whose Accept passes itself to the visitor, which can tell it apart from a conjunction
 * through its IDisjunction type.
 */
using Telviren.DataHandling.Interfaces.Queries;
using Telviren.DataHandling.Interfaces.Queries.Criteria;

namespace Telviren.DataHandling.Queries.Criteria
{
    /// <summary>
    /// A disjunction of restrictions
    /// </summary>
    public class Disjunction : Junction, IDisjunction
    {
    	public override void Accept(ICriteriaVisitor visitor)
    	{
    		visitor.Visit(this);
    	}
    }
}
