/*
 * Turns a near-geometry criterion into a SpatiaLite distance predicate in SqlClause, reprojecting
 * the literal geometry and the column into one output SRID before comparing against the radius.
 */
namespace Telviren.DataHandling.SQLite
{
    using System.Globalization;
    using Interfaces.Queries;
    using Interfaces.Queries.Criteria;
    using SQL.Queries;
    using Spatial;

    public class SQLiteCriteriaVisitor : SQLCriteriaVisitor<SQLiteCriteriaVisitor>
    {
        public override void Visit(INearGeometryCriterion criterion)
        {
            // A zero criterion SRID falls back to the compare value's own SRID, so Srid 0 with a
            // value in 4326 measures in 4326.
            var outputSrid = criterion.Srid != 0 ? criterion.Srid : criterion.CompareValue.Srid;

            SqlClause = string.Format(CultureInfo.InvariantCulture,
                    "Distance(ST_Transform(GeomFromText('{0}', {1}), {2}), ST_Transform({3}, {2})) <= {4}",
                    GeometryHelper.ToWkt(criterion.CompareValue),
                    criterion.CompareValue.Srid,
                    outputSrid,
                    criterion.Column.Name,
                    criterion.Radius);
        }
    }
}
