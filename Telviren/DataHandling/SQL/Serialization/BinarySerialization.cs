/*
 * Packs an array of structs into one byte array by concatenating each element's bytes in order.
 */
using System;
using System.Linq;

namespace Telviren.DataHandling.SQL.Serialization
{
	internal class BinarySerialization
	{
		internal static byte[] ArrayToBytes<T>(T[] array, Func<T, byte[]> bitConverter) where T : struct
		{
			return array.SelectMany(item => bitConverter(item)).ToArray();
		}
	}
}
