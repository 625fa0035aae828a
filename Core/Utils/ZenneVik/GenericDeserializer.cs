/*
 * Reads a file of back-to-back BinaryFormatter payloads into a list of T, stopping at end of file
 * or at the first payload that fails. The non-generic wrapper forwards to the generic class. That
 * class installs a binder built from T, which resolves only types reachable from T and throws a
 * SerializationException for any other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Core.Utils.ZenneVik
{
    public static class GenericDeserializer
    {

        public static void Deserialize<T>(string filename, out List<T> myList)
        {
            myList = GenericDeserializer<T>.Deserialize(filename);
        }
    }

    public static class GenericDeserializer<T>
    {
        internal sealed class RestrictedBinder : SerializationBinder
        {
            private readonly HashSet<Type> allowed = new HashSet<Type>();

            public RestrictedBinder()
            {
                Collect(typeof(T));
            }

            private void Collect(Type type)
            {
                // A failed Add means the type was already visited, which ends recursion when a
                // type has a field of its own type.
                if (type == null || !allowed.Add(type))
                {
                    return;
                }
                if (type.IsArray)
                {
                    Collect(type.GetElementType());
                }
                if (type.IsGenericType)
                {
                    foreach (Type arg in type.GetGenericArguments())
                    {
                        Collect(arg);
                    }
                }
                // Non-public instance fields are walked too, so the types of private nested fields
                // are allowed.
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    Collect(field.FieldType);
                }
                Collect(type.BaseType);
            }

            public override Type BindToType(string assemblyName, string typeName)
            {
                // Joins the two parts into an assembly-qualified name; if it cannot be resolved,
                // the null result is rejected below.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !allowed.Contains(type))
                {
                    throw new SerializationException("Type not permitted: " + typeName);
                }
                return type;
            }
        }

        public static List<T> Deserialize(string filename)
        {
            // A missing file yields an empty list, not an error.
            if (!File.Exists(filename))
            {
                return new List<T>();
            }

            using (Stream stream = File.Open(filename, FileMode.Open))
            {
                BinaryFormatter bin = new BinaryFormatter();
                bin.Binder = new RestrictedBinder();

                List<T> myList = new List<T>();

                bool cont = true;

                // Each Deserialize call consumes one object from the stream.
                while (stream.Position != stream.Length && cont != false)
                {
                    try
                    {
                        T toAdd = (T)bin.Deserialize(stream);
                        myList.Add(toAdd);
                    }
                    catch (Exception)
                    {
                        // Any failure, such as a rejected type or a bad cast, ends reading and
                        // keeps the objects already read.
                        cont = false;
                    }
                }

                return myList;
            }
        }
    }
}
