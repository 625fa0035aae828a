using System.Collections.Generic;
using System.Globalization;
using Telviren.DataHandling.Interfaces.Queries;
using Telviren.DataHandling.Interfaces.Queries.Criteria;

namespace Telviren.DataHandling.SQL.Queries
{
	public abstract class SQLCriteriaVisitor<TSpecificVisitor> : SQLCriteriaVisitor where TSpecificVisitor : SQLCriteriaVisitor, new()
	{
		public override void Visit(IConjunction conjunction)
		{
			VisitJunction(conjunction, " AND ");
		}

		public override void Visit(IDisjunction disjunction)
		{
			VisitJunction(disjunction, " OR ");
		}

		/// <summary>
		/// Each child gets a fresh visitor sharing the command, so parameter names stay unique
		/// across the whole tree. An empty junction leaves an empty clause, and each child is wrapped
		/// in parentheses before joining.
		/// </summary>
		private void VisitJunction(IJunction junction, string junctionOperator)
		{
			var clauses = new List<string>();
			foreach (var criterion in junction.Criteria)
			{
				var visitor = CreateVisitor();
				visitor.Visit(criterion);
				clauses.Add("(" + visitor.SqlClause + ")");
			}
			SqlClause = string.Join(junctionOperator, clauses.ToArray());
		}

		private SQLCriteriaVisitor CreateVisitor()
		{
			return new TSpecificVisitor {Command = Command};
		}

		public override void Visit(IEqCriterion eq)
		{
			// The column name also serves as the parameter base name, and the value is always
			// bound as a parameter.
			var parameterName = AddParameter(eq.Lhs, eq.Rhs);

			SqlClause = string.Format(CultureInfo.InvariantCulture, "{0} = @{1}", eq.Lhs, parameterName);
		}

		public override void Visit(INeqCriterion neq)
		{
			var parameterName = AddParameter(neq.Lhs, neq.Rhs);

			SqlClause = string.Format(CultureInfo.InvariantCulture, "{0} != @{1}", neq.Lhs, parameterName);
		}
	}
}
