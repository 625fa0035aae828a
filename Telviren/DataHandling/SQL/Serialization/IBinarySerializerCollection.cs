/*
 * Lookup of byte-array serializers by type, with generic and Type-based existence checks.
 */
using System;

namespace Telviren.DataHandling.SQL.Serialization
{
    public interface IBinarySerializerCollection
    {
        bool HasSerializerFor<T>();

        bool HasSerializerFor(Type type);

        bool TryGetSerializerFor(Type type, out Func<object, byte[]> serializer);
    }
}
