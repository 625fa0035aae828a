/*
 * Builds a TableDefinition for an entity type from its persisted members. The table is named after
 * the type, and a member named Id becomes the primary key. A Type known only at run time is routed
 * through reflection to the generic builder.
 */
using System;
using System.Linq;
using System.Reflection;
using Telviren.DataHandling.Interfaces.Data;
using Telviren.DataHandling.Metadata;
using Telviren.DataHandling.SQL.Serialization;

namespace Telviren.DataHandling.SQL.Metadata
{
	public static class TableDefinitionFactory
	{
		/// <summary>
		/// Found once by reflection; Single needs exactly one generic method of this name, so
		/// adding another generic overload would make type initialization fail.
		/// </summary>
		private static readonly MethodInfo GenericGetTableDefinitionForTypeMethod = typeof(TableDefinitionFactory).GetMethods().Single(
			m => m.Name == "GetTableDefinitionForType" && m.IsGenericMethodDefinition);

		public static TableDefinition GetTableDefinitionForType(Type type, IBinarySerializerCollection binarySerializers)
		{
			var constructedMethod = GenericGetTableDefinitionForTypeMethod.MakeGenericMethod(type);
			// Reflection wraps any exception thrown by the generic builder in a
			// TargetInvocationException.
			return (TableDefinition)constructedMethod.Invoke(null, new object[] { binarySerializers });
		}

		public static TableDefinition GetTableDefinitionForType<T>(IBinarySerializerCollection binarySerializers)
		{
			var descriptor = PersistableDescriptorFactory.ForPersistable<T>();
			var table = new TableDefinition
			{
				Name = GetTableName(typeof(T))
			};

			foreach (var member in descriptor.PersistedMembers)
			{
				var column = new ColumnDefinition(member.Name, SqlTypeMapper.ToSqlType(member.MemberType, binarySerializers));
				// The match ignores case, so ID or id is also a key; a type with no such member
				// gets no primary key.
				column.PrimaryKey = member.Name.Equals("Id", StringComparison.OrdinalIgnoreCase);
				table.Columns.Add(column);
			}
			return table;
		}

		private static string GetTableName(Type type)
		{
			if (type.IsGenericType)
			{
				var typeName = type.GetGenericTypeDefinition().Name;
				// Example: Pair<int, string> has the definition name Pair`2, which is cut to Pair
				// and gives Pair_Int32_String.
				typeName = typeName.Substring(0, typeName.LastIndexOf('`'));
				return string.Format("{0}_{1}", typeName, string.Join("_", type.GetGenericArguments().Select(t => t.Name).ToArray()));
			}

			return type.Name;
		}
	}
}
