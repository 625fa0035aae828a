/*
 * Builds a parameterized INSERT statement for an entity of type T. GetHandlers walks the table
 * definition's non-primary-key columns and pairs each with the persisted member of the same
 * property name, giving a handler that knows the column name, how to write the VALUES entry and
 * how to add the matching parameter. BuildInsertCommand joins the names and entries into the
 * command text, then runs every handler's parameter adder. Spatial members are written inline as
 * SQL literals by the dialect provider and get no parameter. Other members become typed "@Name"
 * parameters, and binary columns are serialized first when a serializer is registered for the
 * member type.
 */
#region using

using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using Telviren.DataHandling.Metadata;
using Telviren.DataHandling.SQL.Metadata;
using Telviren.DataHandling.SQL.Serialization;

#endregion

namespace Telviren.DataHandling.SQL.Commands
{
    using Telviren.DataHandling.Interfaces.Data;

    /// <summary>
    /// The dialect provider type is instantiated on demand through the new() constraint, only when
    /// a spatial value has to be rendered.
    /// </summary>
    internal static class InsertCommandBuilder<TDialectProvider> where TDialectProvider : ISQLDialectProvider, new()
    {
        #region Internal methods

        internal static DbCommand BuildInsertCommand<T>(T entity, DbConnection connection, SQLPersistenceProvider provider)
        {
            // Handlers come back in table column order, and both clauses below are built from this
            // one list, so the nth column always lines up with the nth value.
            var handlers = GetHandlers<T>(provider.BinarySerializers);

            var descriptor = PersistableDescriptorFactory.ForPersistable<T>();
            var table = TableDefinitionFactory.GetTableDefinitionForType<T>(provider.BinarySerializers);
            DbCommand command = connection.CreateCommand();

            // Example: non-key columns Name and Location, with Location a point, give "Name,
            // Location" here and "@Name, " followed by the dialect's point literal in the value
            // clause.
            var columnClause = string.Join(", ",
                handlers.Select(h => h.ColumnName).ToArray());

            var valueClause = string.Join(", ",
                handlers.Select(h => h.ValueWriter(entity)).ToArray());

            command.CommandText = string.Format(CultureInfo.InvariantCulture, "INSERT INTO {0} ({1}) VALUES ({2});",
                table.Name, columnClause, valueClause);

            // Parameters are attached after the text is set; spatial columns add nothing here
            // because their value is already inline.
            foreach (var handler in handlers)
            {
                handler.ParameterAdder(command, entity);
            }

            return command;
        }

        #endregion

        #region Private methods

        private static IEnumerable<ColumnHandler<T>> GetHandlers<T>(IBinarySerializerCollection binarySerializers)
        {
            var result = new List<ColumnHandler<T>>();

            var table = TableDefinitionFactory.GetTableDefinitionForType<T>(binarySerializers);
            var descriptor = PersistableDescriptorFactory.ForPersistable<T>();
            // Primary key columns are left out of the INSERT entirely.
            foreach (var column in table.Columns.Where(c => !c.PrimaryKey))
            {
                // The column is copied to a local before being captured by the parameter-adder
                // closure below.
                var localColumn = column;

                // First throws InvalidOperationException if no persisted member has the column's
                // property name.
                var memberDescriptor =
                    descriptor.PersistedMembers.First(pm => pm.Name == column.PropertyName);

                var handler = new ColumnHandler<T>
                {
                    ColumnName = column.ColumnName,
                    ParameterAdder =
                        (cmd, entity) =>
                            AddParameterForColumnToCommand(entity, localColumn, memberDescriptor, cmd,
                                binarySerializers),
                    ValueWriter = entity => GetValueClauseForMember(entity, memberDescriptor)
                };

                result.Add(handler);
            }

            return result;
        }

        private static void AddParameterForColumnToCommand<T>(T entity, ColumnDefinition column,
            PersistedMemberDescriptor<T> memberDescriptor, IDbCommand cmd, IBinarySerializerCollection binarySerializers)
        {
            // Spatial members are skipped because GetValueClauseForMember has already written
            // their value into the SQL text.
            if (!memberDescriptor.IsSpatialType)
            {
                IDbDataParameter parameter = cmd.CreateParameter();
                // Matches the placeholder that GetValueClauseForMember writes for the same member.
                parameter.ParameterName = "@" + memberDescriptor.Name;
                parameter.DbType = (System.Data.DbType)column.Type;

                Func<object, byte[]> serializer;
                // Only a Binary column whose member type has a registered serializer is converted
                // to bytes; any other value is passed to the provider unchanged.
                if (column.Type == DbType.Binary &&
                    binarySerializers.TryGetSerializerFor(memberDescriptor.MemberType, out serializer))
                {
                    parameter.Value = serializer(memberDescriptor.GetValue(entity));
                }
                else
                {
                    parameter.Value = memberDescriptor.GetValue(entity);
                }

                cmd.Parameters.Add(parameter);
            }
        }

        private static string GetValueClauseForMember<T>(T entity, PersistedMemberDescriptor<T> memberDescriptor)
        {
            if (memberDescriptor.IsSpatialType)
            {
                var dialectProvider = new TDialectProvider();

                var valueObject = memberDescriptor.GetValue(entity);
                
                // Point is the only spatial shape handled; any other spatial value ends in an
                // ArgumentException naming its runtime type.
                var point = valueObject as IPoint;
                if (point != null)
                {
                    return dialectProvider.PointToSqlValue(point);
                }

                throw new ArgumentException("InsertCommandBuilder.GetValueClauseForMember: Unknown spatial type " +
                                            valueObject.GetType().Name);
            }

            // The placeholder is built from the member name, and so is the parameter name, so the
            // two always match.
            return string.Format(CultureInfo.InvariantCulture, "@{0}", memberDescriptor.Name);
        }

        #endregion

        #region Nested type: ColumnHandler

        /// <summary>
        /// Per-column bundle of the column name, the VALUES-entry writer and the parameter adder,
        /// all closed over the column's metadata.
        /// </summary>
        private class ColumnHandler<T>
        {
            #region Public properties

            public Action<IDbCommand, T> ParameterAdder { get; set; }

            public Func<T, string> ValueWriter { get; set; }

            public string ColumnName { get; set; }

            #endregion
        }

        #endregion
    }
}
