/*
 * Reads and writes a flat set of startup options as an XML file with XmlSerializer, which maps
 * each public read/write property to an element of the same name. Load returns null when the file
 * does not exist, and Save does nothing when the file name or the settings object is null.
 */
namespace Core.Utils.Types
{
    using System;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;

    public class StartupSettings
    {
        #region static methods

        public static StartupSettings Load(String startupSettingsFileName)
        {
            if (!File.Exists(startupSettingsFileName))
                return null;

            FileStream fs = new FileStream(startupSettingsFileName, FileMode.Open, FileAccess.Read);
            XmlSerializer serializer = new XmlSerializer(typeof(StartupSettings));
            // DTDs are prohibited and no resolver is set, so the reader fetches no external
            // entities or resources. A file containing a DTD makes Deserialize throw.
            XmlReader reader = XmlReader.Create(fs, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null });
            // The as cast gives null instead of throwing if the result is not a StartupSettings.
            var newSetting = serializer.Deserialize(reader) as StartupSettings;
            fs.Dispose();

            return newSetting;
        }

        public static void Save(String startupSettingsFileName, StartupSettings settings)
        {
            if (startupSettingsFileName == null || settings == null)
                return;

            // FileMode.Create truncates any existing file, so earlier settings are replaced, not
            // merged.
            FileStream fs = new FileStream(startupSettingsFileName, FileMode.Create);
            XmlSerializer serializer = new XmlSerializer(typeof(StartupSettings));
            serializer.Serialize(fs, settings);
            fs.Dispose();
        }

        #endregion

        #region properties

        public String ServerSettingsFile { get; set; }

        public String CameraSettingsFile { get; set; }

        public String StreamServerAddress { get; set; }

        public String BroadcastServerAddress { get; set; }

        public Boolean UseStartupSettingsFiles { get; set; }

        public Boolean UseStartupStreaming { get; set; }

        public Boolean UseStartupBroadcast { get; set; }

        public String GPSPort { get; set; }

        public Int32 BaudRate { get; set; }

        public Boolean UseDefaultRecordingSummaryConfiguration { get; set; }

        public RecordingSummaryConfiguration DefaultRecordingSummaryConfiguration { get; set; }

        public Double Longitude { get; set; }

        public Double Latitude { get; set; }

        public Double GenerateFakeGPS { get; set; }

        public String RecordingPath { get; set; }

        public String DefaultViewMode { get; set; }

        public Boolean ShowRecorder { get; set; }

        #endregion
    }
}
