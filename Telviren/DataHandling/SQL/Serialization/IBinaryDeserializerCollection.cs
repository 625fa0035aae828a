using System;
using System.Reflection;

namespace Telviren.DataHandling.SQL.Serialization
{
	/// <summary>
	/// Lookup of binary deserializers, returned as MethodInfo, by Type or by generic argument.
	/// </summary>
	public interface IBinaryDeserializerCollection
	{
		bool TryGetDeserializerFor(Type type, out MethodInfo method);

		bool TryGetDeserializerFor<T>(out MethodInfo method);

		bool HasDeserializerFor(Type type);

		bool HasDeserializerFor<T>();
	}
}
