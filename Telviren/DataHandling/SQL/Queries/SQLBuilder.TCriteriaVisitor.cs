/*
 * Turns a criteria object into a SELECT command against the entity's table. A fresh visitor bound
 * to the command renders the criteria tree into a WHERE clause and parameters. A projection, if
 * set, supplies the select list and GROUP BY; without one, every column is selected.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Data;
using System.Data.Common;
using Telviren.DataHandling.Interfaces.Queries;
using Telviren.DataHandling.SQL.Metadata;

namespace Telviren.DataHandling.SQL.Queries
{
	public class SQLBuilder<TCriteriaVisitor> : SQLBuilder where TCriteriaVisitor : SQLCriteriaVisitor, new()
	{
		private readonly SQLPersistenceProvider _provider;

		/// <summary>
		/// Protected, so only a dialect-specific subclass can create a builder.
		/// </summary>
		protected SQLBuilder(SQLPersistenceProvider provider)
		{
			_provider = provider;
		}

		internal override DbCommand QueryFromCriteria<T>(DbConnection connection, ICriteria<T> criteria)
		{
			var command = connection.CreateCommand();
			// The visitor adds its parameters straight to this command, so the command must exist
			// before visiting.
			var visitor = new TCriteriaVisitor {Command = command};
			visitor.Visit(criteria.Root);

			var table = TableDefinitionFactory.GetTableDefinitionForType<T>(_provider.BinarySerializers);

			string groupByClause;
			var selectClause = BuildProjectionClause<T>(table, criteria, out groupByClause);
			var filter = !string.IsNullOrEmpty(visitor.SqlClause) ? " WHERE " + visitor.SqlClause : string.Empty;

			// Example: table Person, clause Name = @Name and no projection give SELECT Id, Name
			// FROM Person WHERE Name = @Name; a GROUP BY, when present, follows WHERE.
			command.CommandText = string.Format(
				 CultureInfo.InvariantCulture,
				 "SELECT {2} FROM {0}{1}{3}",
				 table.Name,
				 filter,
				 selectClause,
				 groupByClause);

			return command;
		}

		private string BuildProjectionClause<T>(TableDefinition table, ICriteria<T> criteria, out string groupByClause)
		{
			groupByClause = string.Empty;
			if (criteria.Projection == null)
			{
				var projections = from c in table.Columns select FormatSelectedColumn(c);
				return string.Join(", ", projections.ToArray());
			}
			var projector = new SQLProjectionVisitor();
			projector.Visit(criteria.Projection);
			groupByClause = !string.IsNullOrEmpty(projector.GroupByClause) ? " GROUP BY " + projector.GroupByClause : string.Empty;
			return projector.SelectClause;
		}

		protected virtual string FormatSelectedColumn(ColumnDefinition column)
		{
			// Spatial columns are read as text under their own name, as in AsText(Location) as
			// Location; the method is virtual so a subclass can change this.
			return column.Type == DbType.Spatial 
				? string.Format(CultureInfo.InvariantCulture, "AsText({0}) as {0}", column.ColumnName)
				: column.ColumnName;
		}
	}
}
