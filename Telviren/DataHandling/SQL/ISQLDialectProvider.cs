/*
 * Contract for the database-specific SQL text: table creation from a table definition, point
 * literals and table truncation.
 */
using Telviren.DataHandling.SQL.Metadata;

namespace Telviren.DataHandling.SQL
{
	using Telviren.DataHandling.Interfaces.Data;

	public interface ISQLDialectProvider
	{
		string BuildCreateTableStatement(TableDefinition tableDefinition);

		string PointToSqlValue(IPoint point);

		string GetTruncateCommand(string tableName);
	}
}
