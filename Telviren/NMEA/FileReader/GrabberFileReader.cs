/*
 * Reads a file of back-to-back binary-serialized objects into a list, and turns such records into
 * timestamped GPS readings. Read deserializes one object after another until the stream is used
 * up. ReadGpsReading reads SerializebleNMEA records through Read, parses each record's NMEA text,
 * and pairs the results with the first record's NMEAID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using Core.Utils.Types;
using Core.Utils.ZenneVik;
using Sicily.Gps;

namespace Telviren.NMEA.FileReader
{
    public static class GrabberFileReader
    {
        public static IList<T> Read<T>(FileInfo file) where T:class
        {
            IList<T> result = new List<T>();

            if (!file.Exists)
            {
                
                throw new FileNotFoundException("GrabberFileReader::" + file.FullName);
            }

            // Only T and the types its fields hold are read back from the file.
            var rdr = new BinaryFormatter { Binder = new GenericDeserializer<T>.RestrictedBinder() };

            FileStream fs = new FileStream(file.FullName, FileMode.Open);
            

            // Each Deserialize call consumes exactly one object, so the loop stops once the last
            // object ends at the file's length.
            while (fs.Position != fs.Length)
            {
                try
                {
                    // A record that is not a T is added as null rather than rejected.
                    var o = rdr.Deserialize(fs) as T;
                    result.Add(o);
                }
                catch (Exception ex)
                {
                    // The stream is closed here before rethrowing, since it is not in a using
                    // block.
                    fs.Close();
                    throw ex;
                }
            }

            fs.Close();

            return result;
        
        }

        public static Pair<string, IList<Pair<DateTime,GpsReading>>> ReadGpsReading(FileInfo file)
        {
            try
            {
                var  nmea = Read<SerializebleNMEA>(file);
                var  result = nmea.Select((x) => new Pair<DateTime, GpsReading>(x.stamp, GpsReading.Parse(x.NMEA))).ToList();


                // On an empty file, First throws InvalidOperationException, which the catch below
                // rethrows.
                return new Pair<string, IList<Pair<DateTime, GpsReading>>>(nmea.First().NMEAID, result);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
