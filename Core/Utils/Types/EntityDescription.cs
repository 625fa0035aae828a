using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;

namespace Core.Utils.Types
{
    /// <summary>
    /// Describes one entity (an annotated feature): its id, where and when it was recorded, and
    /// its attributes. Stored as an EntityDescription element whose ID is an XML attribute.
    /// </summary>
    [Serializable]
    public class EntityDescription
    {
        public EntityDescription()
        {
            Attributes = new List<AttributeDescription>();
        }

        /// <summary>
        /// Copies the other description; the attributes are copied one by one.
        /// </summary>
        public EntityDescription(EntityDescription other)
        {
            ID = other.ID;
            DisplayName = other.DisplayName;
            GeometryString = other.GeometryString;
            FrameNumber = other.FrameNumber;
            RecordingTimeStamp = other.RecordingTimeStamp;
            Layout = other.Layout;
            Attributes = other.Attributes == null
                ? new List<AttributeDescription>()
                : other.Attributes.Select(a => new AttributeDescription(a)).ToList();
        }

        [XmlAttribute]
        public string ID { get; set; }

        public string DisplayName { get; set; }

        /// <summary>
        /// The geometry of the entity as WKT.
        /// </summary>
        public string GeometryString { get; set; }

        /// <summary>
        /// The frame the entity was made at; 0 or less when not known.
        /// </summary>
        public int FrameNumber { get; set; }

        public DateTime RecordingTimeStamp { get; set; }

        /// <summary>
        /// How the attribute form lays out the attributes; null for the form's defaults.
        /// </summary>
        public EntityLayout Layout { get; set; }

        public List<AttributeDescription> Attributes { get; set; }

        /// <summary>
        /// Reads a description written as XML.
        /// </summary>
        public static EntityDescription FromXmlFile(string path)
        {
            return EntityXml.Read<EntityDescription>(path);
        }
    }

    /// <summary>
    /// The sizes the attribute form uses, in pixels; LayoutHorizontalSplitNameValueFactor is the
    /// part of the form width given to the attribute names.
    /// </summary>
    [Serializable]
    public class EntityLayout
    {
        public EntityLayout()
        {
            FormWidth = 300;
            LayoutVerticalMargin = 4;
            LayoutHorizontalSplitNameValueFactor = 0.4M;
            CheckBoxWidth = 20;
        }

        public int FormWidth { get; set; }

        public int LayoutVerticalMargin { get; set; }

        public decimal LayoutHorizontalSplitNameValueFactor { get; set; }

        public int CheckBoxWidth { get; set; }
    }

    /// <summary>
    /// The entity descriptions of a recording, kept in one XML file.
    /// </summary>
    [Serializable]
    public class EntityDescriptionCollection
    {
        public EntityDescriptionCollection()
        {
            EntityDescriptions = new List<EntityDescription>();
        }

        public List<EntityDescription> EntityDescriptions { get; set; }

        public static EntityDescriptionCollection FromXmlFile(string path)
        {
            return EntityXml.Read<EntityDescriptionCollection>(path);
        }

        /// <summary>
        /// Writes the collection to path, creating its folder when needed.
        /// </summary>
        public void ToXmlFile(string path)
        {
            string directory = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(directory);
            var serializer = new XmlSerializer(typeof(EntityDescriptionCollection));
            using (var writer = new StreamWriter(path))
            {
                serializer.Serialize(writer, this);
            }
        }
    }

    internal static class EntityXml
    {
        /// <summary>
        /// Deserializes the file without resolving DTDs or external entities.
        /// </summary>
        internal static T Read<T>(string path)
        {
            var serializer = new XmlSerializer(typeof(T));
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
            using (var reader = XmlReader.Create(path, settings))
            {
                return (T)serializer.Deserialize(reader);
            }
        }
    }
}
