/*
 * Supplies SQLite-specific SQL text to the shared SQL layer: CREATE TABLE statements built from
 * table definitions, SpatiaLite GeomFromText point literals, the last-insert-id query and a
 * statement that empties a table. Table creation maps each column's DbType to a SQLite storage
 * class and appends a primary key marker where the column is flagged.
 */
using System.Globalization;
using Telviren.DataHandling.Spatial;
using Telviren.DataHandling.SQL.Metadata;

namespace Telviren.DataHandling.SQLite
{
    using System;
    using System.Linq;
    using System.Text;
    using Interfaces.Data;
    using SQL;

    public class SQLiteSqlDialectProvider : ISQLDialectProvider
    {
        public string BuildCreateTableStatement(TableDefinition tableDefinition)
        {
            var builder = new StringBuilder();

            builder.AppendFormat("CREATE TABLE IF NOT EXISTS {0} (", tableDefinition.Name);

            // OrderBy on a bool puts false before true, so non-key columns come first and key
            // columns last, and the stable sort keeps the defined order within each group.
            var columnClauses =
                from c in tableDefinition.Columns.OrderBy(x => x.PrimaryKey)
                select GetColumnDefinitionClause(c);

            builder.Append(string.Join(", " + Environment.NewLine, columnClauses.ToArray()));
            builder.AppendLine();
            builder.Append(");");

            return builder.ToString();
        }

        private string GetColumnDefinitionClause(ColumnDefinition column)
        {
            var pk = column.PrimaryKey ? " primary key" : string.Empty;

            return string.Format(CultureInfo.InvariantCulture, "{0} {1}{2}", column.ColumnName,
                                 MapDbTypeToSqliteType(column.Type), pk);
        }

        private string MapDbTypeToSqliteType(DbType dbType)
        {
            switch (dbType)
            {
                case DbType.AnsiString:
                case DbType.Guid:
                case DbType.String:
                    return "TEXT";

                case DbType.Decimal:
                case DbType.Double:
                case DbType.Single:
                    return "REAL";

                case DbType.Byte:
                case DbType.Currency:
                case DbType.Date:
                case DbType.DateTime:
                case DbType.Int16:
                case DbType.Int32:
                case DbType.Int64:
                    // Dates and currency are stored as INTEGER, and any type not listed, such as
                    // Boolean, falls through to TEXT.
                    return "INTEGER";

                case DbType.Binary:
                    return "BLOB";
            }

            return "TEXT";
        }

        public string PointToSqlValue(IPoint point)
        {
            // A non-positive SRID leaves out the second GeomFromText argument, and latitude is
            // written as the first coordinate.
            if (point.Srid <= 0)
            {
                return string.Format(CultureInfo.InvariantCulture, "GeomFromText('POINT({0} {1})')", point.Latitude,
                                 point.Longitude);
            }
            
            return string.Format(CultureInfo.InvariantCulture, "GeomFromText('POINT({0} {1})', {2})", point.Latitude,
                                 point.Longitude, point.Srid);

        }

        public string LastInsertIdCommandText
        {
            get { return "select last_insert_rowid();"; }
        }

        public string GetTruncateCommand(string tableName)
        {
            // SQLite has no TRUNCATE statement, so a DELETE without a WHERE clause removes every
            // row instead.
            return string.Format(CultureInfo.InvariantCulture, "DELETE FROM {0};", tableName);
        }
    }
}
