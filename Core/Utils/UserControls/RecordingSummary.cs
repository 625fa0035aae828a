/*
 * Lets the user view and edit a recording's descriptive fields and keeps them in an XML file.
 * GetConfig copies every text box into a new RecordingSummaryConfiguration, and SetConfig copies
 * one back into the boxes. SaveConfig chains GetConfig with SaveConfiguration, and ReadConfig
 * chains File2Configuration with SetConfig. The static helpers work without a control, so
 * GetFilePrefix can read just the prefix from a file.
 */
using System;
using System.Windows.Forms;
using Core.Utils.Types;
using System.Xml.Serialization;
using System.IO;

namespace Core.Utils.UserControls
{
    public partial class RecordingSummary : UserControl
    {
        public RecordingSummary()
        {
            InitializeComponent();            
        }

        public static string FileExtension = ".info";
        public readonly string Filter = "Telviren info files (*.info)|*.info|All files (*.*)|*.*";

        public static string GetFilePrefix(string fileName)
        {
            string prefix = "";
            RecordingSummaryConfiguration conf = File2Configuration(fileName);
            // The prefix stays empty when the file holds no RecordingSummaryConfiguration; read
            // errors are rethrown from File2Configuration rather than giving an empty prefix.
            if (conf != null)
                prefix = conf.FilePrefix;
            
            return prefix;
        }

        public static void SaveConfiguration(string targetFile, RecordingSummaryConfiguration conf)                
        {
            // Keeps the target's folder and base name but swaps in FileExtension, so
            // "C:\rec\run1.avi" is written as "C:\rec\run1.info"; FileMode.Create overwrites any
            // file already there.
            string file2save = Path.Combine(Path.GetDirectoryName(targetFile), Path.GetFileNameWithoutExtension(targetFile) + FileExtension);

            //create a xml serializer
            XmlSerializer serializer = new XmlSerializer(typeof(RecordingSummaryConfiguration));
            //create the file
            FileStream writer = new FileStream(file2save, FileMode.Create);
            //write the file
            serializer.Serialize(writer, conf);
            //close the stream and clean all the resources used
            writer.Close();
        }

        public void SetConfig(RecordingSummaryConfiguration config)
        {
            // A null config leaves every field showing its current text.
            if (config != null)
            {
                tbCar.Text = config.Car;
                mtbDate.Text = config.Date;
                tbRecorder.Text = config.Recorder;
                tbClient.Text = config.Client;                
                tbLocation.Text = config.Location;
                tbCameraSettings.Text = config.CameraSettings;
                tbComments.Text = config.Comments;        
                tbFilePrefix.Text = config.FilePrefix;
            }
        }

        public RecordingSummaryConfiguration GetConfig()
        {
            RecordingSummaryConfiguration conf = new RecordingSummaryConfiguration();

            conf.Car = tbCar.Text;
            conf.Date = mtbDate.Text;
            conf.Recorder = tbRecorder.Text;
            conf.Client = tbClient.Text;            
            conf.Location = tbLocation.Text;
            conf.CameraSettings = tbCameraSettings.Text;
            conf.Comments = tbComments.Text;        
            conf.FilePrefix = tbFilePrefix.Text;

            return conf;

        }

        /// <summary>
        /// If loading throws, SetConfig is never reached and the fields keep their current values.
        /// </summary>
        public void ReadConfig(string fileName)
        {
            RecordingSummaryConfiguration conf= File2Configuration(fileName);
            SetConfig(conf);
        }

        /// <summary>
        /// Opens the file read-only and deserializes it. On any failure it first shows the error
        /// text in a message box and then rethrows, so callers get both the dialog and the
        /// exception.
        /// </summary>
        private static RecordingSummaryConfiguration File2Configuration(string fileName)
        {
            RecordingSummaryConfiguration conf = new RecordingSummaryConfiguration();
            
            try
            {
                using (FileStream reader = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(RecordingSummaryConfiguration));
                    conf = serializer.Deserialize(reader) as RecordingSummaryConfiguration;
                    reader.Close();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Invalid configuration file\n\n" + ex.ToString());
                throw ex;
            }
            return conf;            
        }

        /// <summary>
        /// Saves whatever the fields hold at the time of the call.
        /// </summary>
        public void SaveConfig(string _fileName)
        {
            RecordingSummaryConfiguration conf = GetConfig();
            SaveConfiguration(_fileName, conf);
        }
    }
}
