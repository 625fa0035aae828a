/*
 * Registry of byte-array serializers keyed by exact type. It comes preloaded for float, double and
 * int arrays, each encoded element by element with BitConverter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Telviren.DataHandling.SQL.Serialization
{
	public class BinarySerializerCollection : IBinarySerializerCollection
	{
		/// <summary>
		/// Lookups scan this list and compare types exactly, so a derived type or other array type
		/// finds no serializer.
		/// </summary>
		private List<KeyValuePair<Type, Func<object, byte[]>>> Serializers = new List<KeyValuePair<Type, Func<object, byte[]>>>
        {
			new KeyValuePair<Type, Func<object, byte[]>>(typeof(float[]), x => BinarySerialization.ArrayToBytes((float[])x , BitConverter.GetBytes)),
			new KeyValuePair<Type, Func<object, byte[]>>(typeof(double[]), x => BinarySerialization.ArrayToBytes((double[])x, BitConverter.GetBytes)),
			new KeyValuePair<Type, Func<object, byte[]>>(typeof(int[]), x => BinarySerialization.ArrayToBytes((int[])x, BitConverter.GetBytes)),
        };

		public bool HasSerializerFor<T>()
		{
			return Serializers.Any(pair => pair.Key == typeof (T));
		}

		public bool HasSerializerFor(Type type)
		{
			return Serializers.Any(pair => pair.Key == type);
		}

		public bool TryGetSerializerFor(Type type, out Func<object, byte[]> serializer)
		{
			// With no match, FirstOrDefault yields a default pair whose Value is null, so the
			// method returns false.
			serializer = Serializers.FirstOrDefault(pair => pair.Key == type).Value;
			return serializer != null;
		}
	}
}
