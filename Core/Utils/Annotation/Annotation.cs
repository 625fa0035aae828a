using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

using Core.Utils.Types;

namespace Core.Utils.Annotation
{
    /// <summary>
    /// A note placed on a recording: its location as WKT, the GPS fix and time it was made at, an
    /// icon, a title and text, and the names of the files attached to it. The annotations of a
    /// recording are kept together in one XML file, annotations.xml, in the annotations folder.
    /// </summary>
    [Serializable]
    public class Annotation
    {
        /// <summary>
        /// Name of the file that holds the annotations inside the annotations folder.
        /// </summary>
        public const string FILENAME = @"annotations.xml";

        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(List<Annotation>));

        public string Location { get; set; }

        public DateTime Stamp { get; set; }

        public SerializebleGPSInfo GpsInfo { get; set; }

        public string Icon { get; set; }

        public string Title { get; set; }

        public string Text { get; set; }

        /// <summary>
        /// Folder of the attachments, relative to the annotations folder.
        /// </summary>
        public string Directory { get; set; }

        public List<string> Attachments { get; set; }

        public Annotation()
        {
            Attachments = new List<string>();
        }

        /// <summary>
        /// Reads the annotations of the given folder; a folder without an annotations file gives
        /// an empty list.
        /// </summary>
        public static List<Annotation> ReadFromXMLFile(DirectoryInfo directory)
        {
            string path = Path.Combine(directory.FullName, FILENAME);
            if (!File.Exists(path))
            {
                return new List<Annotation>();
            }

            using (Stream stream = File.OpenRead(path))
            {
                return (List<Annotation>)Serializer.Deserialize(stream);
            }
        }

        /// <summary>
        /// Writes the annotations to the annotations file of the given folder, replacing it.
        /// </summary>
        public static void WriteToXMLFile(List<Annotation> annotations, DirectoryInfo directory)
        {
            if (!directory.Exists)
            {
                directory.Create();
            }

            using (Stream stream = File.Create(Path.Combine(directory.FullName, FILENAME)))
            {
                Serializer.Serialize(stream, annotations);
            }
        }
    }
}
