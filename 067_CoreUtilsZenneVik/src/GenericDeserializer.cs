using System;
using System.Collections.Generic;
using System.IO;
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
        public static List<T> Deserialize(string filename)
        {
            if (!File.Exists(filename))
            {
                return new List<T>();
            }

            using (Stream stream = File.Open(filename, FileMode.Open))
            {
                BinaryFormatter bin = new BinaryFormatter();

                List<T> myList = new List<T>();

                bool cont = true;

                while (stream.Position != stream.Length && cont != false)
                {
                    try
                    {
                        T toAdd = (T)bin.Deserialize(stream);
                        myList.Add(toAdd);
                    }
                    catch (Exception)
                    {
                        cont = false;
                    }
                }

                return myList;
            }
        }
    }
}
