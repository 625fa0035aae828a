/*
 * Persistence provider over one DbConnection for a single SQL dialect. Schema setup, inserts,
 * deletes and raw commands run directly on the connection. Criteria queries are built by the
 * subclass's SQLBuilder and then materialized into results. The connection must be assigned before
 * any operation; the provider owns it and disposes it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Telviren.DataHandling.Interfaces;
using Telviren.DataHandling.Interfaces.Queries;
using Telviren.DataHandling.SQL.Commands;
using Telviren.DataHandling.SQL.Materialization;
using Telviren.DataHandling.SQL.Metadata;
using Telviren.DataHandling.SQL.Queries;
using Telviren.DataHandling.SQL.Serialization;
using Telviren.DataHandling.SQL.Transactions;

namespace Telviren.DataHandling.SQL
{
	public abstract class SQLPersistenceProvider : PersistenceProviderBase
	{
		public abstract ISQLDialectProvider DialectProvider { get; }

		public abstract IBinarySerializerCollection BinarySerializers { get; }
	}

	public abstract class SQLPersistenceProvider<TDialectProvider> : SQLPersistenceProvider, IPersistenceProvider, IDisposable where TDialectProvider : ISQLDialectProvider, new()
	{
		private DbConnection _connection;
		private IBinarySerializerCollection _binarySerializers = new BinarySerializerCollection();

		protected abstract SQLBuilder GetSqlBuilder();

		public override IBinarySerializerCollection BinarySerializers { get { return _binarySerializers; } }

		public DbConnection Connection
		{
			get { return _connection; }
			set { _connection = value; }
		}

		/// <summary>
		/// Each raw helper creates and disposes its own command on Connection; with no connection
		/// set, the call fails with a NullReferenceException.
		/// </summary>
		public int ExecuteNonQuery(string cmd)
		{
			using (var command = Connection.CreateCommand())
			{
				command.CommandText = cmd;
				return command.ExecuteNonQuery();
			}
		}

		public object ExecuteScalar(string cmd)
		{
			using (var command = Connection.CreateCommand())
			{
				command.CommandText = cmd;
				return command.ExecuteScalar();
			}
		}

		public void ExecuteReader(string cmd, Action<IDataReader> fun)
		{
			using (var command = Connection.CreateCommand())
			{
				command.CommandText = cmd;
				using (var reader = command.ExecuteReader())
				{
					// The reader is usable only inside the callback; it and the command are
					// disposed as soon as fun returns.
					fun(reader);
				}
			}
		}

		/// <summary>
		/// Issues one CREATE statement per type, in the order given; an exception from one
		/// statement ends the loop, leaving the earlier tables already created.
		/// </summary>
		public override void PrepareForTypes(IEnumerable<Type> types)
		{
			foreach (var type in types)
			{
				var dialectProvider = new TDialectProvider();
				var command = dialectProvider.BuildCreateTableStatement(TableDefinitionFactory.GetTableDefinitionForType(type, BinarySerializers));
				ExecuteNonQuery(command);
			}
		}

		public override T Insert<T>(T entity)
		{
			using (var command = InsertCommandBuilder<TDialectProvider>.BuildInsertCommand(entity, Connection, this))
			{
				command.ExecuteNonQuery();

				// When the descriptor has an identity storer, the generated key is written back
				// into the entity after the insert; the same entity instance is returned.
				var descriptor = SQLPersistableDescriptorFactory.GetDescriptorForType<T>();
				if (descriptor.IdentityStorer != null)
				{
					descriptor.IdentityStorer(entity, GetLastInsertedId<T>());
				}
				return entity;
			}
		}

		public override void Dispose()
		{
			// Setting the connection to null makes a second Dispose call do nothing.
			if (Connection != null)
			{
				Connection.Dispose();
				Connection = null;
			}
		}

		public override IEnumerable<TResult> CriteriaToList<T, TResult>(ICriteria<T> criteria)
		{
			var sqlBuilder = GetSqlBuilder();

			using (var command = sqlBuilder.QueryFromCriteria(Connection, criteria))
			{
				return Materializer.Materialize<TResult, TDialectProvider>(command);
			}
		}

		public override long CriteriaCount<T>(ICriteria<T> criteria)
		{
			var sqlBuilder = GetSqlBuilder();

			// Sets a COUNT(*) projection on the criteria passed in before building the query; the
			// single scalar result is cast to long.
			criteria.SetProjection(Telviren.DataHandling.Queries.Projections.Count(Telviren.DataHandling.Queries.Projections.Property("*")));
			using (var command = sqlBuilder.QueryFromCriteria(Connection, criteria))
			{
				return (long)command.ExecuteScalar();
			}
		}

		public override ICriteria<T> CreateCriteria<T>()
		{
			return new SQLCriteria<T, TDialectProvider>(this);
		}

		public override ISQLDialectProvider DialectProvider
		{
			// Creates a new dialect instance on each access.
			get { return new TDialectProvider(); }
		}

		public override ITransaction BeginTransaction()
		{
			// The transaction begins on the shared connection; the wrapper forwards commit,
			// rollback and dispose to it.
			return new SQLTransaction(Connection.BeginTransaction());
		}

		public override void DeleteAll<T>()
		{
			var table = TableDefinitionFactory.GetTableDefinitionForType<T>(BinarySerializers);
			// Uses the table name the factory derives for T, so generic entity types get the same
			// name they were created with.
			ExecuteNonQuery(DialectProvider.GetTruncateCommand(table.Name));
		}
	}
}
