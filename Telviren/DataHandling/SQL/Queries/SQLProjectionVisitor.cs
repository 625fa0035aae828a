/*
 * Turns projection nodes into SELECT and GROUP BY fragments. Count aggregates become "COUNT(x)"
 * with an optional alias, and every other aggregate goes to the base visitor. Each group
 * projection adds its name to GROUP BY and also selects it. Both clauses are joined with ", " in
 * visit order and are empty if nothing was visited.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using Telviren.DataHandling.Queries;
using Telviren.DataHandling.Queries.Projection;

namespace Telviren.DataHandling.SQL.Queries
{
    internal class SQLProjectionVisitor : ProjectionVisitor
    {
        public string SelectClause
        {
            get
            {
                return string.Join(", ", _selectClauses.ToArray());
            }
        }

        public string GroupByClause
        {
            get
            {
                return string.Join(", ", _groupByClauses.ToArray());
            }
        }

        private List<string> _selectClauses = new List<string>();
        private List<string> _groupByClauses = new List<string>();

        public override void Visit(AggregateProjection projection)
        {
            switch (projection.Aggregate)
            {
                case AggregateProjection.AggregateType.Count:
                    // Example: projection Id with alias Total gives "COUNT(Id) AS Total"; without
                    // an alias it is just "COUNT(Id)".
                    _selectClauses.Add(string.Format(CultureInfo.InvariantCulture, "COUNT({0}){1}", projection.Projection, BuildAlias(projection.Alias)));
                    break;
                default:
                    base.Visit(projection);
                    break;
            }
        }

        private string BuildAlias(string alias)
        {
            // A null or empty alias adds no AS part.
            if (!string.IsNullOrEmpty(alias))
            {
                return string.Format(CultureInfo.InvariantCulture, " AS {0}", alias);
            }
            else
            {
                return string.Empty;
            }
        }

        public override void Visit(GroupProjection projection)
        {
            // The same name goes into GROUP BY and into the select list, so each grouped column
            // also appears in the result.
            _groupByClauses.Add(projection.Name);

            string selectClause = !string.IsNullOrEmpty(projection.Alias) ? string.Format(CultureInfo.InvariantCulture, "{0} AS {1}", projection.Name, projection.Alias) : projection.Name;
            _selectClauses.Add(selectClause);

            base.Visit(projection);
        }
    }
}
