/*
 * Holds the camera windows of one server with a name, description, global yaw and frame rate, and
 * moves them to and from XML files. Save writes plain XML, while Load accepts both plain and
 * gzip-compressed XML. Clone builds a new configuration whose window list holds each window's own
 * Clone result.
 */
using Core.Models.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Xml.Serialization;

namespace Core.Models.Types
{
    [Serializable]
    public class CameraWindowConfiguration : ICameraWindowConfiguration
    {
        public string Name { get; set; }
        public string Description { get; set; }

        public List<CameraWindow> CameraWindows { get; set; }
        public double GlobalYaw { get; set; }
        public double fps { get; set; }

        public CameraWindowConfiguration()
        {
            CameraWindows = new List<CameraWindow>();
        }

        public static void Save(CameraWindowConfiguration cfg, string path)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(CameraWindowConfiguration));

            FileStream fs = null;
            GZipStream gzipStream = null;

            try
            {
                // FileMode.Create overwrites an existing file, and the output is written
                // uncompressed.
                fs = new FileStream(path, FileMode.Create);
                serializer.Serialize(fs, cfg);
            }
            finally
            {
                if (gzipStream != null)
                {
                    gzipStream.Dispose();
                }
                if (fs != null)
                {
                    fs.Dispose();
                }
            }
        }

        public static CameraWindowConfiguration Load(string path)
        {
            XmlSerializer deserializer = new XmlSerializer(typeof(CameraWindowConfiguration));

            FileStream fs = null;
            GZipStream gzipStream = null;

            try
            {
                fs = new FileStream(path, FileMode.Open, FileAccess.Read);
                CameraWindowConfiguration cfg = null;
                // Plain XML is tried first; any failure rewinds the file and retries it as gzip.
                // If that also fails, the exception reaches the caller after both streams are
                // disposed.
                try
                {
                    cfg = deserializer.Deserialize(fs) as CameraWindowConfiguration;
                }
                catch (Exception)
                {
                    // Try to deserialize again with GZipStream
                    fs.Seek(0, SeekOrigin.Begin);
                    gzipStream = new GZipStream(fs, CompressionMode.Decompress);
                    cfg = deserializer.Deserialize(gzipStream) as CameraWindowConfiguration;
                }

                return cfg;
            }
            finally
            {
                // The gzip wrapper is disposed before the file stream it reads from.
                if (gzipStream != null)
                {
                    gzipStream.Dispose();
                }
                if (fs != null)
                {
                    fs.Dispose();
                }
            }
        }

        public CameraWindowConfiguration Clone()
        {
            var clone = new CameraWindowConfiguration();
            clone.Description = this.Description;
            clone.GlobalYaw = this.GlobalYaw;
            clone.Name = this.Name;
            clone.fps = this.fps;

            // A new list, so adding or removing windows on the clone leaves the source list
            // unchanged.
            clone.CameraWindows = new List<CameraWindow>();
            foreach (var window in this.CameraWindows)
            {
                clone.CameraWindows.Add(window.Clone());
            }

            return clone;
        }
    }
}
