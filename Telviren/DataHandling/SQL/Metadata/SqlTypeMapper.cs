/*
 * Maps CLR types to DbType column types for table definitions. A type with a binary serializer
 * wins first, then spatial types, then a fixed table of numbers, strings, Guid, dates and their
 * nullable forms. The static constructor fills that table once, before any lookup.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Telviren.DataHandling.Metadata;
using Telviren.DataHandling.SQL.Serialization;

namespace Telviren.DataHandling.SQL.Metadata
{
    public class SqlTypeMapper
    {
        /// <summary>
        /// Only the static constructor writes to this map; every later use only reads it.
        /// </summary>
        private static readonly Dictionary<Type, DbType> TypeMap = new Dictionary<Type, DbType>();

        /// <summary>
        /// True only for types with no binary serializer, no spatial handling and no entry in the
        /// type map: types that cannot be mapped.
        /// </summary>
        public static bool IsUnmappedType(Type type, IBinarySerializerCollection binarySerializers)
        {
            return !binarySerializers.HasSerializerFor(type) && !TypeHelper.IsSpatialType(type) && !TypeMap.ContainsKey(type);
        }

        /// <summary>
        /// Checks in the same order as IsUnmappedType, so with the default
        /// BinarySerializerCollection a float[] maps to Binary before the table is consulted. A
        /// type matching none of the three reaches the dictionary indexer, which throws
        /// KeyNotFoundException.
        /// </summary>
        public static DbType ToSqlType(Type type, IBinarySerializerCollection binarySerializers)
        {
            if (binarySerializers.HasSerializerFor(type))
            {
                return DbType.Binary;
            }

            if (TypeHelper.IsSpatialType(type))
            {
                return DbType.Spatial;
            }

            return TypeMap[type];
        }

        static SqlTypeMapper()
        {
            TypeMap[typeof(byte)] = DbType.Byte;
            TypeMap[typeof(sbyte)] = DbType.SByte;
            TypeMap[typeof(short)] = DbType.Int16;
            TypeMap[typeof(ushort)] = DbType.UInt16;
            TypeMap[typeof(int)] = DbType.Int32;
            TypeMap[typeof(uint)] = DbType.UInt32;
            TypeMap[typeof(long)] = DbType.Int64;
            TypeMap[typeof(ulong)] = DbType.UInt64;
            TypeMap[typeof(float)] = DbType.Single;
            TypeMap[typeof(double)] = DbType.Double;
            TypeMap[typeof(decimal)] = DbType.Decimal;
            TypeMap[typeof(bool)] = DbType.Boolean;
            TypeMap[typeof(string)] = DbType.String;
            TypeMap[typeof(char)] = DbType.StringFixedLength;
            TypeMap[typeof(Guid)] = DbType.Guid;
            TypeMap[typeof(DateTime)] = DbType.DateTime;
            TypeMap[typeof(DateTimeOffset)] = DbType.DateTimeOffset;
            // A byte[] ends up as Binary whether or not a serializer is registered for it, since
            // the serializer check also returns Binary.
            TypeMap[typeof(byte[])] = DbType.Binary;
            // Nullable forms need their own entries because int? and int are distinct Type
            // objects, so a lookup for one never finds the other.
            TypeMap[typeof(byte?)] = DbType.Byte;
            TypeMap[typeof(sbyte?)] = DbType.SByte;
            TypeMap[typeof(short?)] = DbType.Int16;
            TypeMap[typeof(ushort?)] = DbType.UInt16;
            TypeMap[typeof(int?)] = DbType.Int32;
            TypeMap[typeof(uint?)] = DbType.UInt32;
            TypeMap[typeof(long?)] = DbType.Int64;
            TypeMap[typeof(ulong?)] = DbType.UInt64;
            TypeMap[typeof(float?)] = DbType.Single;
            TypeMap[typeof(double?)] = DbType.Double;
            TypeMap[typeof(decimal?)] = DbType.Decimal;
            TypeMap[typeof(bool?)] = DbType.Boolean;
            TypeMap[typeof(char?)] = DbType.StringFixedLength;
            TypeMap[typeof(Guid?)] = DbType.Guid;
            TypeMap[typeof(DateTime?)] = DbType.DateTime;
            TypeMap[typeof(DateTimeOffset?)] = DbType.DateTimeOffset;
        }
    }
}
