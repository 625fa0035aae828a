/*
 * Holds ortho projection parameters and saves or loads them as XML through XmlSerializer.
 * ReadFromFile returns a new instance rather than filling the one it is called on, and both
 * methods catch every exception without reporting it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml.Serialization;

namespace Core.Visualizers.OrthoProjection {

    [Serializable]
    public class OrthoProjectionSettings {

        public string OrthoProjectionDirectory { get; set; }


        public GeomerySelectionType GeometryType { get; set; }
        public double Distance { get; set; }
        public double GeometryWidth { get; set; }
        public double GeometryHeight { get; set; }
        public double CameraShift { get; set; }
        public double CameraIncrease { get; set; }
        public bool DynamicHeight { get; set; }
        /// <summary>
        /// XmlSerializer stores Size through its public Width and Height properties.
        /// </summary>
        public Size RenderSize { get; set; }
        public int OutputScale { get; set; }

        /// <summary>
        /// Enum values are written as member names, so renaming a member stops older files from
        /// loading.
        /// </summary>
        public enum GeomerySelectionType {
            PROPERTIES,
            DRAWING
        }

        public OrthoProjectionSettings ReadFromFile(string fileName) {
            // Starts as a default instance, so a missing or unreadable file yields default
            // settings instead of an exception.
            OrthoProjectionSettings result=new OrthoProjectionSettings();
            try {
                XmlSerializer xmlSer = new XmlSerializer(typeof(OrthoProjectionSettings));

                FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);

                result = xmlSer.Deserialize(fs) as OrthoProjectionSettings;

                fs.Dispose();

            }
            catch (Exception) {
            }
            return result;
        }

        public void WriteToFile(string fileName) {
            try {
                XmlSerializer xmlSer = new XmlSerializer(typeof(OrthoProjectionSettings));

                // FileMode.Create replaces any existing file with the same name.
                FileStream fs = new FileStream(fileName, FileMode.Create);
                xmlSer.Serialize(fs, this);

                fs.Dispose();

            }
            catch (Exception) {
            }
        }
    }
}
