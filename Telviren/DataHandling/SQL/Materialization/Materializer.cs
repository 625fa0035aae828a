/*
 * Turns the rows a database command returns into a list of objects. Materialize runs the command
 * once. For a simple result type it converts the first column of every row; otherwise it creates
 * one object per row and fills the writable properties whose names match the columns. The
 * column-to-property mapping is worked out once per command and result type and kept in a shared,
 * locked cache. Every value passes through ConvertValue, which turns database values, WKT text and
 * binary blobs into the target type.
 */
#region using

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Telviren.DataHandling.Metadata;
using Telviren.DataHandling.Spatial;
using Telviren.DataHandling.SQL.Serialization;

#endregion

namespace Telviren.DataHandling.SQL.Materialization
{
    /// <summary>
    /// Reads the rows of a query into objects. A simple result type takes the first column; any
    /// other type is created and each column is stored in the property of the same name. Geometry
    /// columns come as WKT text, binary columns through their deserializer.
    /// </summary>
    public static class Materializer
    {
        /// <summary>
        /// Shared by all threads and result types, so every access goes through lock (Cache);
        /// entries are never removed.
        /// </summary>
        private static readonly Dictionary<Identity, PropInfo[]> Cache = new Dictionary<Identity, PropInfo[]>();
        private static readonly IBinaryDeserializerCollection Deserializers = new BinaryDeserializerCollection();

        /// <summary>
        /// Reads every row before it returns, so the command may be disposed afterwards.
        /// </summary>
        public static IEnumerable<TResult> Materialize<TResult, TDialectProvider>(IDbCommand command)
            where TDialectProvider : ISQLDialectProvider, new()
        {
            var result = new List<TResult>();
            var identity = new Identity(command, typeof(TResult));
            using (var reader = command.ExecuteReader())
            {
                // A simple type reads only column 0 and ignores any further columns; returning
                // here still disposes the reader.
                if (IsSimpleType(typeof(TResult)))
                {
                    while (reader.Read())
                    {
                        result.Add((TResult)ConvertValue(reader.GetValue(0), typeof(TResult)));
                    }
                    return result;
                }

                PropInfo[] columns;
                lock (Cache)
                {
                    // Once a key is cached, later reads reuse its mapping by column position
                    // rather than by name.
                    if (!Cache.TryGetValue(identity, out columns))
                    {
                        // Each entry lines up with the column at the same index; a column with no
                        // matching writable property gives null and is skipped when rows are read.
                        columns = Enumerable.Range(0, reader.FieldCount).Select(i => GetPropInfo<TResult>(reader.GetName(i))).ToArray();
                        Cache[identity] = columns;
                    }
                }
                while (reader.Read())
                {
                    // TResult needs a public parameterless constructor.
                    var item = Activator.CreateInstance<TResult>();
                    for (var i = 0; i < columns.Length; i++)
                    {
                        var value = reader.GetValue(i);
                        // A null or DBNull value leaves the property at whatever the new object
                        // holds.
                        if (columns[i] != null && value != null && !(value is DBNull))
                        {
                            columns[i].Setter.Invoke(item, new[] { ConvertValue(value, columns[i].Type) });
                        }
                    }
                    result.Add(item);
                }
            }
            return result;
        }

        private static PropInfo GetPropInfo<T>(string column)
        {
            // Matches case-insensitively, so a column NAME fills a property Name; a property
            // without a public setter counts as no match.
            var property = typeof(T).GetProperty(column, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (property == null || property.GetSetMethod() == null)
            {
                return null;
            }
            return new PropInfo { Name = property.Name, Setter = property.GetSetMethod(), Type = property.PropertyType };
        }

        private static bool IsSimpleType(Type type)
        {
            // Unwraps Nullable<T>, so int? counts as simple just like int; byte[] also counts as
            // simple.
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                   || type == typeof(DateTime) || type == typeof(Guid) || type == typeof(byte[]);
        }

        private static object ConvertValue(object value, Type type)
        {
            // A missing value becomes the type's default, for example 0 for int and null for int?
            // or string.
            if (value == null || value is DBNull)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            type = Nullable.GetUnderlyingType(type) ?? type;
            MethodInfo deserializer;
            // The checks run in order: a registered binary deserializer, then spatial types built
            // from WKT text, then values already of the target type, enums, GUIDs, date strings,
            // and last Convert.ChangeType; a long 5 for an int property reaches ChangeType and
            // gives 5.
            if (value is byte[] && Deserializers.TryGetDeserializerFor(type, out deserializer))
            {
                return deserializer.Invoke(null, new[] { value });
            }
            if (TypeHelper.IsSpatialType(type))
            {
                return GeometryHelper.StoreWktInPoint(value.ToString(), (Interfaces.Data.IPoint)Activator.CreateInstance(type));
            }
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type.IsEnum)
            {
                // Enum values pass through Int64, so a stored 2 becomes the enum value 2 whether
                // or not a member is defined for it.
                return Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            if (type == typeof(Guid))
            {
                return value is byte[] ? new Guid((byte[])value) : new Guid(value.ToString());
            }
            if (type == typeof(DateTime) && value is string)
            {
                return DateTime.Parse((string)value, CultureInfo.InvariantCulture);
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
