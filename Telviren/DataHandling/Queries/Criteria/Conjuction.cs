/*
 * A junction whose Accept passes itself to the visitor. CriteriaBase uses one of these as the root
 * of each query.
 */
#region Using Directives

using Telviren.DataHandling.Interfaces.Queries;
using Telviren.DataHandling.Interfaces.Queries.Criteria;

#endregion

namespace Telviren.DataHandling.Queries.Criteria
{
    public class Conjuction : Junction, IConjunction
    {
    	public override void Accept(ICriteriaVisitor visitor)
    	{
    		visitor.Visit(this);
    	}
    }
}
