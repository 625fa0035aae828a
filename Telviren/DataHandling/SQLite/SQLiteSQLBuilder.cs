/*
 * Builds SQL for the SQLite provider through the SQLite criteria visitor, and changes only how
 * selected columns are written: DateTime columns are wrapped in datetime() and aliased back to
 * their own name.
 */
using System.Globalization;
namespace Telviren.DataHandling.SQLite
{
    using SQL.Metadata;
    using SQL.Queries;

    internal class SQLiteSQLBuilder : SQLBuilder<SQLiteCriteriaVisitor>
    {
        internal SQLiteSQLBuilder(SQLitePersistenceProvider provider)
            : base(provider)
        {
        }

        protected override string FormatSelectedColumn(ColumnDefinition column)
        {
            if (column.Type == DbType.DateTime)
            {
                return string.Format(CultureInfo.InvariantCulture, "datetime({0}) as {0}", column.ColumnName);
            }

            return base.FormatSelectedColumn(column);
        }
    }
}
