/*
 * Describes one table column: its name, the property it maps to, its DbType and whether it is the
 * primary key.
 */
using System;
using System.Reflection;
using Telviren.DataHandling.SQL.Serialization;

namespace Telviren.DataHandling.SQL.Metadata
{
	public class ColumnDefinition
	{
		/// <summary>
		/// Uses one name for both column and property; PrimaryKey stays false until it is set.
		/// </summary>
		public ColumnDefinition(string name, DbType type)
		{
			ColumnName = name;
			PropertyName = name;
			Type = type;
		}

		/// <summary>
		/// Takes both names from the property and the column type from SqlTypeMapper, which throws
		/// for a property type it cannot map.
		/// </summary>
		internal ColumnDefinition(PropertyInfo property, IBinarySerializerCollection binarySerializers)
		{
			ColumnName = property.Name;
			PropertyName = property.Name;
			Type = SqlTypeMapper.ToSqlType(property.PropertyType, binarySerializers);
		}

		public bool PrimaryKey { get; set; }
		public string ColumnName { get; set; }
		public string PropertyName { get; set; }
		public DbType Type { get; set; }
	}
}
