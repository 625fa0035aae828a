/*
 * Holds a complete camera server setup, with global yaw, pitch and roll, camera height and
 * lever-arm offsets, and handles its persistence. Configurations are read from and written to XML
 * files, and CreateFromFile upgrades files whose camera windows have empty meshes by reparsing the
 * same file for older Mesh and MeshVertex elements. The class can also pack a configuration into
 * gzip-compressed XML bytes and back, and it compares two configurations by their XML output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.XPath;
using Core.Utils.Types;

namespace Core.Models.Types
{
    [Serializable]
    public class CameraServerConfiguration
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public List<CameraServer> CameraServers { get; set; }
        public CameraServerConfiguration()
        {
            CameraServers = new List<CameraServer>();
        }

        public decimal? GlobalYaw { get; set; }
        public decimal? GlobalPitch { get; set; }
        public decimal? GlobalRoll { get; set; }


        public decimal? CameraHeight { get; set; }
        public decimal? LeverArmX { get; set; }
        public decimal? LeverArmY { get; set; }
        public decimal? LeverArmZ { get; set; }

        /// <summary>
        /// Set from the path a configuration was loaded from; XML ignores it, so it never appears
        /// in saved files.
        /// </summary>
        [XmlIgnore]
        public string FileLocation { get; set; }

        public static CameraServerConfiguration CreateFromFile(string file)
        {
            XmlSerializer deserializer = new XmlSerializer(typeof(CameraServerConfiguration));
            try
            {
                FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read);

                CameraServerConfiguration config =
                    deserializer.Deserialize(stream) as CameraServerConfiguration;
                stream.Close();

                config.FileLocation = file;

                // An empty Mesh marks the older file layout. The conversion result is ignored, so
                // a file that cannot be converted still loads with its empty meshes.
                if (!config.ContainsMeshes())
                {
                    config.TryLegacyConversion(file);
                }

                return config;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        public static void Save(CameraServerConfiguration configurationToSave, string path, string name)
        {
            try
            {
                string savePath;
                // The path may name a directory or a file; for a file its containing directory is
                // used, and the file name always comes from name. A path that does not exist makes
                // GetAttributes throw, which reaches the caller after the console message.
                if (File.GetAttributes(path).HasFlag(FileAttributes.Directory))
                {
                    savePath = Path.Combine(path, name);
                }
                else
                {
                    savePath = Path.Combine(new FileInfo(path).Directory.FullName, name);
                }

                // Save backup file
                if (File.Exists(savePath) && !File.Exists(savePath + ".original"))
                {
                    File.Copy(savePath, savePath + ".original");
                }

                var serializer = new XmlSerializer(typeof(CameraServerConfiguration));
                // FileMode.Create replaces any existing file at savePath.
                var fs = new FileStream(savePath, FileMode.Create);
                serializer.Serialize(fs, configurationToSave);
                fs.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Could not save config");
                throw ex;
            }
        }

        /// <summary>
        /// Same path resolution and XML output as Save, but no .original backup is made.
        /// </summary>
        public static void SimpleSave(CameraServerConfiguration configurationToSave, string path, string name)
        {
            try
            {
                string savePath;
                if (File.GetAttributes(path).HasFlag(FileAttributes.Directory))
                {
                    savePath = Path.Combine(path, name);
                }
                else
                {
                    savePath = Path.Combine(new FileInfo(path).Directory.FullName, name);
                }

                var serializer = new XmlSerializer(typeof(CameraServerConfiguration));
                var fs = new FileStream(savePath, FileMode.Create);
                serializer.Serialize(fs, configurationToSave);
                fs.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Could not save config");
                throw ex;
            }
        }

        /// <summary>
        /// Returns false as soon as any camera window of any server has zero mesh vertices; with no
        /// windows at all it returns true.
        /// </summary>
        public bool ContainsMeshes()
        {
            return !this.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows)
                    .Any(cw => cw.Mesh.Count == 0);
        }

        public bool TryLegacyConversion(string file)
        {
            // Windows are flattened in server order, then window order, and paired by position
            // with Mesh elements in document order. Example: servers with 3 and 2 windows need
            // exactly 5 Mesh elements, and the fourth one goes to the first window of the second
            // server.
            var cwList = this.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows).ToList();
            XPathDocument doc;
            // DTDs are skipped and no external resources are resolved while the file is read.
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null };
            using (var reader = XmlReader.Create(file, settings))
            {
                doc = new XPathDocument(reader);
            }
            var navigator = doc.CreateNavigator();
            // '//Mesh' matches Mesh elements at any depth of the document.
            const string PATH = "//Mesh";
            var meshes = navigator.Select(PATH);

            // A count mismatch leaves every window untouched and reports false.
            if (meshes.Count != cwList.Count)
            {
                return false;
            }

            var count = 0;
            while (meshes.MoveNext())
            {
                var currentMesh = meshes.Current;
                cwList[count].Mesh = ConvertLegacyMesh(currentMesh);
                count++;
            }

            return true;
        }

        private static List<Vertex> ConvertLegacyMesh(XPathNavigator meshNode)
        {
            var meshVertices = new List<Vertex>();
            // Each MeshVertex child becomes one Vertex in document order; a vertex without a Coord
            // child adds a null entry to the list.
            var vertices = meshNode.Select("MeshVertex");
            while (vertices.MoveNext())
            {
                meshVertices.Add(ConvertLegacyMeshVertex(vertices.Current));
            }

            return meshVertices;
        }

        private static Vertex ConvertLegacyMeshVertex(XPathNavigator meshVertex)
        {
            // X, Y and Z are read from the Coord child, while U and V are direct children of
            // MeshVertex; each is parsed as a double and narrowed to float.
            var coord = meshVertex.Select("Coord");
            if (coord.MoveNext())
            {
                var selector = coord.Current.Select("X");
                selector.MoveNext();
                var x = (float)selector.Current.ValueAsDouble;

                selector = coord.Current.Select("Y");
                selector.MoveNext();
                var y = (float)selector.Current.ValueAsDouble;

                selector = coord.Current.Select("Z");
                selector.MoveNext();
                var z = (float)selector.Current.ValueAsDouble;

                selector = meshVertex.Select("U");
                selector.MoveNext();
                var u = (float)selector.Current.ValueAsDouble;

                selector = meshVertex.Select("V");
                selector.MoveNext();
                var v = (float)selector.Current.ValueAsDouble;

                return new Vertex(x, y, z, u, v);
            }

            return null;
        }

        public static SerializebleCompressedCameraServerConfig CompressCameraConfig(CameraServerConfiguration conf)
        {
            var comprConf = new SerializebleCompressedCameraServerConfig();
            var serializer = new XmlSerializer(typeof(CameraServerConfiguration));
            var ms = new MemoryStream();
            ms.Seek(0, SeekOrigin.Begin);
            
            // leaveOpen is true, so closing the gzip stream, which writes its final block, leaves
            // ms readable for ToArray.
            var zipStream = new GZipStream(ms, CompressionMode.Compress, true);
            serializer.Serialize(zipStream, conf);
            zipStream.Close();
            comprConf.msByteArray = ms.ToArray();
            return comprConf;
        }
        /// <summary>
        /// Reverses CompressCameraConfig: the bytes are gunzipped and the XML is read back into a
        /// new configuration.
        /// </summary>
        public static CameraServerConfiguration DecompressCameraConfig(SerializebleCompressedCameraServerConfig conf)
        {
            var serializer = new XmlSerializer(typeof(CameraServerConfiguration));
            var ms = new MemoryStream(conf.msByteArray);
            ms.Seek(0, SeekOrigin.Begin);
            var zipStream = new GZipStream(ms, CompressionMode.Decompress);
            return serializer.Deserialize(zipStream) as CameraServerConfiguration;
        }

        /// <summary>
        /// Two configurations count as equal when their XML serializations match byte for byte, so
        /// every serialized property and the order of list items matter while FileLocation does
        /// not. A null or non-configuration argument, or any error while serializing, yields false.
        /// </summary>
        public bool MyEquals(object obj)
        {
            var item = obj as CameraServerConfiguration;
            if (item == null)
            {
                return false;
            }

            MemoryStream memoryThis = null;
            MemoryStream memoryThat = null;

            bool result = true;
            try
            {
                memoryThis = new MemoryStream();
                memoryThat = new MemoryStream();
                var writer = new BinaryWriter(memoryThis);

                var serializer = new XmlSerializer(typeof(CameraServerConfiguration));
                serializer.Serialize(memoryThis, this);
                serializer.Serialize(memoryThat, item);

                byte[] thisbuffer = memoryThis.GetBuffer();
                byte[] thatbuffer = memoryThat.GetBuffer();

                if (thisbuffer.Length != thatbuffer.Length)
                {
                    result = false;
                }

                if (result)
                {
                    for (int i = 0; i < thisbuffer.Length; i++)
                    {
                        if (thisbuffer[i] != thatbuffer[i])
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                result = false;
            }
            finally
            {
                if (memoryThis != null)
                {
                    memoryThis.Dispose();
                }

                if (memoryThat != null)
                {
                    memoryThat.Dispose();
                }
            }

            return result;
        }
    }
}
