/*
 * An inequality criterion that mirrors Eq: it holds a property name and a compare value and passes
 * itself to a visitor, without Eq's debugger display.
 */
using Telviren.DataHandling.Interfaces.Queries;
using Telviren.DataHandling.Interfaces.Queries.Criteria;

namespace Telviren.DataHandling.Queries.Criteria
{
	public class Neq : INeqCriterion
	{
		private string _lhs;
		private object _rhs;

		public Neq(string lhs, object rhs)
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
