/*
 * An equality criterion that pairs a property name with a compare value. Restrictions builds it
 * from a selector, and the debugger shows it as "name = value". Accept hands it to the visitor.
 */
#region Using Directives

using System.Diagnostics;
using Telviren.DataHandling.Interfaces.Queries;
using Telviren.DataHandling.Interfaces.Queries.Criteria;

#endregion

namespace Telviren.DataHandling.Queries.Criteria
{
	[DebuggerDisplay("{_lhs} = {_rhs}")]
	public class Eq : IEqCriterion
	{
		private string _lhs;
		private object _rhs;

		public Eq(string lhs, object rhs)
		{
			_lhs = lhs;
			_rhs = rhs;
		}

		public void Accept(ICriteriaVisitor visitor)
		{
			visitor.Visit(this);
		}

		public string Lhs { get { return _lhs; } }

		public object Rhs { get { return _rhs; } }
	}
}
