/*
 * A fixed static registry mapping float[], int[] and double[] to the MethodInfo of the matching
 * BinaryDeserialization converter. Lookups use exact type equality and take the first match;
 * unregistered types report false with a null method. Callers receive a MethodInfo, not a
 * delegate, so they must invoke it by reflection or emitted code.
 */
#region using

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Telviren.DataHandling.Interfaces.Data;

#endregion

namespace Telviren.DataHandling.SQL.Serialization
{
    public class BinaryDeserializerCollection : IBinaryDeserializerCollection
    {
        #region Private fields

        /// <summary>
        /// Float and int arrays use the 4-byte stride and double arrays the 8-byte stride.
        /// </summary>
        private static readonly List<KeyValuePair<Type, MethodInfo>> Deserializers =
            new List<KeyValuePair<Type, MethodInfo>>
            {
                new KeyValuePair<Type, MethodInfo>(typeof (float[]),
                    GetMethodInfo(BinaryDeserialization.ArrayFromByteArray4<float>)),
                new KeyValuePair<Type, MethodInfo>(typeof(int[]),
                    GetMethodInfo(BinaryDeserialization.ArrayFromByteArray4<int>)),
                new KeyValuePair<Type, MethodInfo>(typeof(double[]),
                    GetMethodInfo(BinaryDeserialization.ArrayFromByteArray8<double>))
            };

        #endregion

        #region Private methods

        /// <summary>
        /// Each closed converter, such as ArrayFromByteArray4&lt;float&gt;, converts to
        /// Func&lt;byte[], object&gt; because array returns are reference types, and Method yields
        /// that constructed generic method.
        /// </summary>
        private static MethodInfo GetMethodInfo(Func<byte[], object> fun)
        {
            return fun.Method;
        }

        #endregion

        #region IBinaryDeserializerCollection implementation

        public bool HasDeserializerFor<T>()
        {
            return Deserializers.Any(pair => (pair.Key == typeof(T)));
        }

        public bool TryGetDeserializerFor<T>(out MethodInfo method)
        {
            // When nothing matches, FirstOrDefault returns a default pair whose Value is null, so
            // the result is false.
            method = Deserializers.FirstOrDefault(pair => (pair.Key == typeof(T))).Value;
            return method != null;
        }

        public bool TryGetDeserializerFor(Type type, out MethodInfo method)
        {
            method = Deserializers.FirstOrDefault(pair => (pair.Key == type)).Value;
            return method != null;
        }

        public bool HasDeserializerFor(Type type)
        {
            return Deserializers.Any(pair => (pair.Key == type));
        }

        #endregion
    }
}
