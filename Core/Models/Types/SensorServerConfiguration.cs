using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;
using Core.Utils.Types;

namespace Core.Models.Types
{
    /// <summary>
    /// The sensor servers of a setup (GPS receivers and other devices), sent to the storage
    /// server as gzip-compressed XML in the same way as the camera server configuration.
    /// </summary>
    [Serializable]
    public class SensorServerConfiguration
    {
        public List<SensorServer> SensorServers { get; set; }

        public SensorServerConfiguration()
        {
            SensorServers = new List<SensorServer>();
        }

        /// <summary>
        /// Writes gzip-compressed XML into a byte array. The gzip stream is closed before ToArray
        /// so that its final block is flushed.
        /// </summary>
        public static SerializebleCompressedSensorServerConfig CompressServerConfig(SensorServerConfiguration conf)
        {
            var comprConf = new SerializebleCompressedSensorServerConfig();
            var serializer = new XmlSerializer(typeof(SensorServerConfiguration));
            var ms = new MemoryStream();
            var zipStream = new GZipStream(ms, CompressionMode.Compress, true);
            serializer.Serialize(zipStream, conf);
            zipStream.Close();
            comprConf.msByteArray = ms.ToArray();
            return comprConf;
        }

        public static SensorServerConfiguration DecompressServerConfig(SerializebleCompressedSensorServerConfig conf)
        {
            var serializer = new XmlSerializer(typeof(SensorServerConfiguration));
            var zipStream = new GZipStream(new MemoryStream(conf.msByteArray), CompressionMode.Decompress);
            return serializer.Deserialize(zipStream) as SensorServerConfiguration;
        }
    }

    /// <summary>
    /// One sensor server of a given type (for example "Gps") with its sensors.
    /// </summary>
    [Serializable]
    public class SensorServer
    {
        public string Type { get; set; }

        public List<SensorConfiguration> Sensors { get; set; }

        public SensorServer()
        {
            Sensors = new List<SensorConfiguration>();
        }

        public SensorServer(string type)
            : this()
        {
            Type = type;
        }
    }

    /// <summary>
    /// One sensor: the port it is read from and its device-specific data (such as a baud rate).
    /// </summary>
    [Serializable]
    public class SensorConfiguration
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Port { get; set; }
        public string Data { get; set; }
    }
}
