/*
 * Connects to a SOAP web service through one generated ManagerService proxy. It lists, deletes and
 * reads file, frame and panorama records, and it uploads recorded frames as JPEG images together
 * with their position. Webserver sets the base URL and the proxy URL that the later calls use. The
 * data calls pass the user name and password from Settings.Default. Frame upload looks up or
 * creates the server's file record, then resumes after the last frame number the server holds, so
 * an interrupted upload can be run again. DeleteFile, GetFiles, the display Upload, getFrames and
 * getPanoramaInformation turn WebException and SoapException into a plain Exception after raising
 * LogMessage and writing to the log.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Core.Utils.Frame.nu.telviren.geoviewer.Manager;
using Core.Utils.Frame.Properties;
using Core.Utils.Types;
using Xml = System.Xml.Serialization;
using log4net;
using System.Security.Cryptography;
using System.Globalization;
using System.Net;
using System.IO;
using System.Web.Services.Protocols;
using Emgu.CV;
using Emgu.CV.Structure;
using Core.Displays.Interfaces;

namespace Core.Utils.Frame
{
    public class Manager
    {
        #region events
        public event LogMessageDelegate LogMessage;
        public event ProgressChangedDelegate ProgressChanged;
        #endregion

        #region constants
        /// <summary>
        /// Appended to the base URL to form the proxy's Url in the Webserver setter.
        /// </summary>
        private const String WDSL_POSTFIX = "Manager?wsdl";
        /// <summary>
        /// Appended to the base URL for the HTTP form post made by the single-frame Upload.
        /// </summary>
        private const String IMAGES_POSTFIX = "resources/images/";
        #endregion

        /// <summary>
        /// The single proxy shared by every call of this instance. Its Url and Timeout are changed
        /// through Webserver and TimeOut, so those properties work only after the constructor has
        /// created it.
        /// </summary>
        private ManagerService upload;
        /// <summary>
        /// The base URL, kept with a trailing slash so the two postfixes can be appended directly.
        /// </summary>
        private String url = "http://localhost:8004/geoviewer/";
        private Quality exportquality = Quality.BEST_QUALITY;
        /// <summary>
        /// Compared with Calculations.GetDistance between the last sent frame and the current one.
        /// It is also stored as the new file record's frameDistance.
        /// </summary>
        private double exportdistance = 5.0; //5 meters
        /// <summary>
        /// Its Name becomes the projection's display name when frames are uploaded from a display.
        /// </summary>
        private TypeOfRecording recordingtype = TypeOfRecording.PANORAMIC;
        /// <summary>
        /// Passed to ShowFrame. A frame that is not shown within this time aborts the upload.
        /// </summary>
        private int waittime = 10000; //10 seconds

        #region getters / setters
        public System.Uri Webserver
        {
            get
            {
                return new System.Uri(url);
            }
            set
            {
                // The trailing slash is added when missing, so a URI ending in ".../app" gives url
                // ".../app/" and the proxy Url ".../app/Manager?wsdl".
                url = value.AbsoluteUri;

                if (!url.EndsWith("/")) url += "/";
                upload.Url = url + WDSL_POSTFIX;
            }
        }

        public String WebserverRoot
        {
            get
            {
                // Keeps only the scheme and the authority (host plus any port) and drops the path
                // of the base URL.
                return Webserver.Scheme + "://" + Webserver.Authority;
            }
        }

        public Quality ExportQuality
        {
            get { return exportquality; }
            set { exportquality = value; }
        }

        public Double ExportDistance
        {
            get
            {
                return exportdistance;
            }
            set { exportdistance = value; }
        }

        /// <summary>
        /// timeout in miliseconds
        /// </summary>
        public int TimeOut
        {
            get
            {
                // Not stored here: the value is read from and written to the proxy itself.
                return upload.Timeout;
            }
            set { upload.Timeout = value; }
        }

        public TypeOfRecording RecordingType
        {
            get
            {
                return recordingtype;
            }
            set { recordingtype = value; }
        }

        /// <summary>
        /// Wait time in miliseconds
        /// </summary>
        public int WaitTime
        {
            get
            {
                return waittime;
            }
            set { waittime = value; }
        }
        #endregion

        #region member classes
        /// <summary>
        /// A closed set of recording kinds. Each constructed instance adds itself to the static
        /// list, so Types holds the three predefined ones plus any others created inside this
        /// assembly.
        /// </summary>
        public class TypeOfRecording
        {
            private String name;
            private String description;
            private String id;

            /// <summary>
            /// Must stay declared before the static instances below. Static fields initialize in
            /// textual order, and the constructors add to this list.
            /// </summary>
            private static List<TypeOfRecording> types = new List<TypeOfRecording>();
            public static TypeOfRecording PANORAMIC = new TypeOfRecording("panorama", "Normal recording", "PANORAMIC");
            public static TypeOfRecording DVS = new TypeOfRecording("panorama-dvs", "DVS recording", "DVS");
            public static TypeOfRecording INFRARED = new TypeOfRecording("panorama-infrared", "Infrared recording", "INFRARED");

            internal TypeOfRecording(String name, String description, String id)
            {
                this.name = name;
                this.id = id;
                this.description = description;

                types.Add(this);
            }

            public static List<TypeOfRecording> Types
            {
                get
                {
                    return types;
                }
            }

            public String Name
            {
                get { return name; }
            }

            public String Description
            {
                get { return description; }
            }

            public String Id
            {
                get { return id; }
            }

            public override string ToString()
            {
                return description;
            }

            /// <summary>
            /// Finds a kind by its exact, case-sensitive description, which is also what ToString
            /// shows. The first match is returned, and an Exception is thrown when there is none.
            /// </summary>
            public static TypeOfRecording GetByDescription(String description)
            {
                foreach (TypeOfRecording tof in types)
                    if (tof.Description.Equals(description))
                        return tof;

                throw new Exception("description:" + description + " was not found");
            }
        }

        public enum Quality { LOW_QUALITY, GOOD_QUALITY, BEST_QUALITY };
        #endregion

        /// <summary>
        /// Shared logger. Messages go both here and to the LogMessage event, which is raised only
        /// when it has subscribers.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(Manager));

        /// <summary>
        /// Creates the proxy that Webserver, TimeOut and every server call rely on.
        /// </summary>
        public Manager()
        {
            upload = new ManagerService();
        }

        #region manager
        /// <summary>
        /// The server version is requested inside the try block before the delete. A connection
        /// failure therefore shows up there and is wrapped like a failed delete. The version call
        /// is made once for the event and again for the log.
        /// </summary>
        public void DeleteFile(fileInformation file)
        {
            try
            {
                if (LogMessage != null)
                    LogMessage("=== Server version: " + upload.getServerVersion(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()) + " ===");
                if (log.IsInfoEnabled) log.Info("=== Server version: " + upload.getServerVersion(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()) + " ===");

                upload.deleteFileInformation(Settings.Default.WEBSERVICE_USERNAME, Settings.Default.WEBSERVICE_PASSWORD, file);
            }
            catch (WebException web)
            {
                if (LogMessage != null) 
                    LogMessage("WEB ERROR:" + web);
                if (log.IsErrorEnabled) 
                    log.Error(web);
                // The caller gets a System.Exception whose message holds the base URL and the text
                // of the caught exception.
                throw new System.Exception("error in communicating with the server url:" + Webserver + "\nerror" + web);
            }
            catch (SoapException soap)
            {
                if (LogMessage != null)
                    LogMessage("SOAP ERROR:" + soap);
                if (log.IsErrorEnabled) 
                    log.Error(soap);
                throw new System.Exception("error in communicating with the server url:" + Webserver + "\nerror" + soap);
            }
        }

        /// <summary>
        /// Returns the server's array of file records as it comes back from getAllFileInformation.
        /// </summary>
        public fileInformation[] GetFiles()
        {
            try
            {
                if (LogMessage != null)
                    LogMessage("=== Starting GetFiles website: " + Webserver + " ===");
                if (log.IsDebugEnabled)
                    log.Debug("=== Starting GetFiles website: " + Webserver + " ===");

                if (LogMessage != null)
                    LogMessage("=== Server version: " + upload.getServerVersion(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()) + " ===");
                if (log.IsInfoEnabled) 
                    log.Info("=== Server version: " + upload.getServerVersion(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()) + " ===");

                return upload.getAllFileInformation(Settings.Default.WEBSERVICE_USERNAME, Settings.Default.WEBSERVICE_PASSWORD);
            }
            catch (WebException web)
            {
                if (LogMessage != null) 
                    LogMessage("WEB ERROR:" + web);
                if (log.IsErrorEnabled) 
                    log.Error(web);
                throw new System.Exception("error in communicating with the server url:" + Webserver + "\nerror" + web);
            }
            catch (SoapException soap)
            {
                if (LogMessage != null) 
                    LogMessage("SOAP ERROR:" + soap);
                if (log.IsErrorEnabled) 
                    log.Error(soap);
                throw new System.Exception("error in communicating with the server url:" + Webserver + "\nerror" + soap);
            }
        }
        #endregion

        #region upload
        /// <param name="projectname">first dir in file</param>
        /// <param name="filename">second dir</param>
        public void Upload(String projectname, String filename, IPlayerControl display)
        {
            // The display shows each frame of its recording in turn and the view's picture of it
            // is sent with the frame's position.
            ISupportShowFrame frames = (ISupportShowFrame)display;
            // Both casts are outside the try block. A display that does not implement these
            // interfaces throws InvalidCastException, which is not wrapped.
            ISupportCaptureScreen capture = (ISupportCaptureScreen)display;
            try
            {
                if (LogMessage != null)
                    LogMessage("=== Starting Upload website: " + Webserver + " ===");
                if (log.IsInfoEnabled)
                    log.Info("=== Starting Upload website: " + Webserver + " ===");
                if (LogMessage != null)
                    LogMessage("=== Server version: " + upload.getServerVersion(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()) + " ===");

                // A file the server does not know yet is made known first, with the recording
                // kind as the projection's display; a known one goes on after its last frame.
                fileInformation fileInformation = getFileInformation(projectname, filename, projectname + "/" + filename);
                // The projection is matched on camera name "upload" and the recording kind's name.
                // If no match is found, a new default record is built that is not yet on the
                // server.
                projectionInformation projectionInformation = getProjectionInformation(projectname, "upload", recordingtype.Name);
                // A negative last number means a record built locally by getFileInformation, which
                // uses -1. setInformation registers the file and projection and returns the
                // server's file record. The projection is then fetched again so it carries the
                // server's data.
                if (fileInformation.lastLegacyNumer < 0)
                {
                    fileInformation.frameDistance = exportdistance;
                    fileInformation = upload.setInformation(Settings.Default.WEBSERVICE_USERNAME, Settings.Default.WEBSERVICE_PASSWORD, fileInformation, projectionInformation);
                    projectionInformation = getProjectionInformation(projectname, "upload", recordingtype.Name);
                }

                Display3DFrame last = null;
                int count = frames.FrameCount, sent = 0;
                // Resumes after the server's last stored frame. A new file with -1 starts at 0,
                // and a file whose last number is 41 starts at 42. Nothing is sent when that
                // number is already at or beyond count - 1.
                for (int nr = (int)fileInformation.lastLegacyNumer + 1; nr < count; nr++)
                {
                    // Shows frame nr on the display and returns its data, or null if it was not
                    // shown in time.
                    Display3DFrame frame = frames.ShowFrame(nr, waittime);
                    if (frame == null)
                        throw new Exception("frame " + nr + " was not shown within " + waittime + " ms");

                    // Frames closer than the export distance to the last one sent are left out.
                    if (last == null || Core.Utils.Gis.Calculations.GetDistance(last.Latitude, last.Longitude, frame.Latitude, frame.Longitude) >= exportdistance)
                    {
                        // The screen is captured after ShowFrame so the picture belongs to frame
                        // nr. Bitmap and image are disposed after each frame. The file record
                        // returned by the server replaces the local one for the next frame.
                        using (System.Drawing.Bitmap bitmap = capture.CaptureScreen())
                        using (Image<Bgr, byte> image = new Image<Bgr, byte>(bitmap))
                            fileInformation = Upload(fileInformation, projectionInformation, frame, image, (long)exportquality, nr);
                        // Only sent frames become the reference point. With a distance of 5 and
                        // frames 3 apart, frame 0 is sent, frame 1 (3 away) is skipped and frame 2
                        // (6 away) is sent.
                        last = frame;
                        sent++;
                    }

                    // Raised for every shown frame, skipped or sent, as nr + 1 of count. A resumed
                    // upload therefore starts above zero.
                    if (ProgressChanged != null)
                        ProgressChanged("Upload", count, nr + 1);
                }

                if (LogMessage != null)
                    LogMessage("=== Upload finished: " + sent + " of " + count + " frames sent ===");
            }
            catch (WebException web)
            {
                if (LogMessage != null)
                    LogMessage("WEB ERROR:" + web);
                if (log.IsErrorEnabled)
                    log.Error(web);
                throw new System.Exception("error in communicating with the server url:" + Webserver + "\nerror" + web);
            }
            catch (SoapException soap)
            {
                if (LogMessage != null)
                    LogMessage("SOAP ERROR:" + soap);
                if (log.IsErrorEnabled)
                    log.Error(soap);
                throw new System.Exception("error in communicating with the server url:" + Webserver + "\nerror" + soap);
            }
        }

        /// <summary>
        /// Encodes the image as JPEG in memory. The codec is searched by the JPEG format GUID, and
        /// the last matching entry is kept. The resulting bytes are returned.
        /// </summary>
        public byte[] getBytes(Image<Bgr, byte> image, int qualityPercent)
        {
            System.Drawing.Imaging.ImageCodecInfo[] info = System.Drawing.Imaging.ImageCodecInfo.GetImageDecoders();
            System.Drawing.Imaging.ImageCodecInfo jpegCodecInfo = null;
            foreach (System.Drawing.Imaging.ImageCodecInfo ici in info)
                if (ici.FormatID == System.Drawing.Imaging.ImageFormat.Jpeg.Guid)
                    jpegCodecInfo = ici;

            System.Drawing.Imaging.Encoder encoder = System.Drawing.Imaging.Encoder.Quality;
            System.Drawing.Imaging.EncoderParameters encoderparameter = new System.Drawing.Imaging.EncoderParameters(1);
            // qualityPercent sets the JPEG quality, on the encoder's 0–100 scale. The callers in
            // this class pass 98.
            encoderparameter.Param[0] = new System.Drawing.Imaging.EncoderParameter(encoder, qualityPercent);
            
            System.Drawing.Bitmap bitmap = image.Bitmap;

            // Enconde into MemoryStream
            MemoryStream stream = new MemoryStream();
            bitmap.Save(stream, jpegCodecInfo, encoderparameter);

            // Copies the written bytes out before the stream is closed.
            byte[] data = stream.ToArray();
            stream.Close();

            bitmap.Dispose();
            bitmap = null;
            return data;
        }

        /// <summary>
        /// Asks the server for the record stored under filehash (callers build this as project +
        /// "/" + file). If the server returns none, it builds an unsaved record whose -1 values
        /// mark it as new.
        /// </summary>
        private fileInformation getFileInformation(String projectname, String identifiername, String filehash)
        {
            fileInformation fileInformation = upload.getFileInformation(Settings.Default.WEBSERVICE_USERNAME, Settings.Default.WEBSERVICE_PASSWORD, filehash);
            if (fileInformation == null)
            {
                fileInformation = new fileInformation();
                fileInformation.filehash = filehash;
                fileInformation.projectname = projectname;
                fileInformation.filename = identifiername;
                // -1 makes the display Upload register the file and start at frame 0.
                fileInformation.lastLegacyNumer = -1;
                fileInformation.frameDistance = -1;
            }
            return fileInformation;
        }

        /// <summary>
        /// Fetches all projection records and keeps the last one whose camera name and display both
        /// match. configurationname is not compared. Without a match, a local default record is
        /// returned, so the result is never null.
        /// </summary>
        private projectionInformation getProjectionInformation(String configurationname, String cameraname, String displayname)
        {
            projectionInformation[] projectionInformations = upload.getAllProjectionInformation(Settings.Default.WEBSERVICE_USERNAME, Settings.Default.WEBSERVICE_PASSWORD);
            projectionInformation projectionInformation = null;

            if (projectionInformations != null && projectionInformations.Count() > 0)
            {
                foreach (projectionInformation pI in projectionInformations)
                {
                    // There is no break, so with duplicates the last match in the server's array
                    // wins.
                    if (pI.cameraname == cameraname && pI.display == displayname)
                        projectionInformation = pI;
                }
            }

            // Defaults for a new projection: a full 360 field of view with zero azimuth, bank and
            // elevation.
            if (projectionInformation == null)
            {
                projectionInformation = new projectionInformation();
                projectionInformation.configurationname = configurationname;
                projectionInformation.cameraname = cameraname;
                projectionInformation.display = displayname;
                projectionInformation.fov = 360;
                projectionInformation.azimuth = 0;
                projectionInformation.bank = 0;
                projectionInformation.elevation = 0;
            }
            return projectionInformation;
        }

        /// <summary>
        /// Sends one frame through an HTTP multipart form post to the images URL instead of the
        /// SOAP call. The projection display is fixed to "panorama".
        /// </summary>
        public void Upload(String projectname, String identifiername, Core.Utils.Types.Frame frame, Image<Bgr, byte> image)
        {
            String fileDescription = projectname + identifiername;

            // Looked up separately because getFileInformation returns a record either way and does
            // not show whether it came from the server.
            bool fileKnown = upload.getFileInformation(Settings.Default.WEBSERVICE_USERNAME, Settings.Default.WEBSERVICE_PASSWORD, projectname + "/" + identifiername) != null;
            fileInformation fileInformation = getFileInformation(projectname, identifiername, projectname + "/" + identifiername);
            projectionInformation projectionInformation = getProjectionInformation(projectname, "upload", "panorama");

            if (!fileKnown || projectionInformation == null)
            {
                fileInformation = upload.setInformation(Settings.Default.WEBSERVICE_USERNAME, Settings.Default.WEBSERVICE_PASSWORD, fileInformation, projectionInformation);
                projectionInformation = getProjectionInformation(projectname, "upload", "panorama");
            }
            // Depends on url ending in a slash, which both the field default and the Webserver
            // setter ensure.
            Uri url = new Uri(this.url + IMAGES_POSTFIX);

            // Create a parameter collection
            System.Collections.Specialized.NameValueCollection nvc = new System.Collections.Specialized.NameValueCollection();
            CookieContainer cookie = new CookieContainer();
            System.Collections.Specialized.NameValueCollection headers = new System.Collections.Specialized.NameValueCollection();
            byte[] imageData = getBytes(image, 98);
            MemoryStream image_stream = new MemoryStream(imageData);
            nvc.Add("username", Settings.Default.WEBSERVICE_USERNAME);
            nvc.Add("password", Settings.Default.WEBSERVICE_PASSWORD);
            // Invariant culture keeps numbers in a fixed format, so a latitude of 52.1 is sent as
            // "52.1" and not "52,1" on a comma-decimal system.
            nvc.Add("fileid", fileInformation.fileId.ToString(CultureInfo.InvariantCulture));
            nvc.Add("cameraid", projectionInformation.cameraId.ToString(CultureInfo.InvariantCulture));
            nvc.Add("traveldate", frame.TravelDate.ToString(CultureInfo.InvariantCulture));
            nvc.Add("longitude", frame.Longitude.ToString(CultureInfo.InvariantCulture));
            nvc.Add("latitude", frame.Latitude.ToString(CultureInfo.InvariantCulture));
            nvc.Add("roll", frame.Roll.ToString(CultureInfo.InvariantCulture));
            nvc.Add("pitch", frame.Pitch.ToString(CultureInfo.InvariantCulture));
            // The frame's heading is sent under the field name travelcourse.
            nvc.Add("travelcourse", frame.Heading.ToString(CultureInfo.InvariantCulture));

            string fieldname = "image";
            // The file record's filename is used as the file name of the posted image part.
            string file = fileInformation.filename;
            string content_type = "image/jpeg";  
            Core.Utils.Types.Upload.PostFile(url, nvc, image_stream, file, content_type, fieldname, cookie, headers);
            image_stream.Close();
        }

        /// <summary>
        /// Builds a frameInformation from the frame and a JPEG at quality 98, logs its size and
        /// stores it with setImageInformation. It returns the server's updated file record, which
        /// the display loop keeps.
        /// </summary>
        private fileInformation Upload(fileInformation fileInformation, projectionInformation projectionInformation, Core.Utils.Types.Frame frame, Image<Bgr, byte> image, long qualityValue, long legacynumber)
        {
            byte[] data = getBytes(image, 98);

            frameInformation frameInformation = new frameInformation();
            frameInformation.legacyNumber = legacynumber;
            frameInformation.image = data;
            frameInformation.latitude = frame.Latitude;
            frameInformation.longitude = frame.Longitude;
            frameInformation.travelcourse = frame.Heading;
            frameInformation.traveldate = frame.TravelDate;
            frameInformation.roll = frame.Roll;
            frameInformation.pitch = frame.Pitch;
            // In XmlSerializer-based proxies, a *Specified flag controls whether the optional
            // value is written. Without it, traveldate would not be sent.
            frameInformation.traveldateSpecified = true;

            // Size in MB divides by 1048576, so 2,621,440 bytes is logged as "2.50 MB".
            if (LogMessage != null)
                LogMessage("Start upload of frame: " + legacynumber + " image size: " + ((double)data.Length / 1048576.0).ToString("0.00") + " MB");

            if (log.IsInfoEnabled)
                log.Info("Start upload of frame: " + legacynumber + " image size: " + ((double)data.Length / 1048576.0).ToString("0.00") + " MB");

            return upload.setImageInformation(Settings.Default.WEBSERVICE_USERNAME, Settings.Default.WEBSERVICE_PASSWORD, fileInformation, projectionInformation, frameInformation);
        }

        /// <summary>
        /// Returns the server's frame records for the given file, with the same version logging and
        /// error wrapping as GetFiles.
        /// </summary>
        public frameInformation[] getFrames(fileInformation fileinfo)
        {
            try
            {
                if (LogMessage != null)
                    LogMessage("=== Starting GetFrames website: " + Webserver + " ===");
                if (log.IsDebugEnabled) 
                    log.Debug("=== Starting GetFrames website: " + Webserver + " ===");

                if (LogMessage != null)
                    LogMessage("=== Server version: " + upload.getServerVersion(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()) + " ===");
                if (log.IsInfoEnabled) 
                    log.Info("=== Server version: " + upload.getServerVersion(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()) + " ===");

                return upload.getAllFrameInformation(Settings.Default.WEBSERVICE_USERNAME, Settings.Default.WEBSERVICE_PASSWORD, fileinfo);
            }
            catch (WebException web)
            {
                if (LogMessage != null) 
                    LogMessage("WEB ERROR:" + web);
                if (log.IsErrorEnabled) 
                    log.Error(web);
                throw new System.Exception("error in communicating with the server url:" + Webserver + "\nerror" + web);
            }
            catch (SoapException soap)
            {
                if (LogMessage != null) 
                    LogMessage("SOAP ERROR:" + soap);
                if (log.IsErrorEnabled) 
                    log.Error(soap);
                throw new System.Exception("error in communicating with the server url:" + Webserver + "\nerror" + soap);
            }
        }

        #endregion

        #region download

        /// <summary>
        /// Reads the server's panorama record for one frame of a file, with the same version
        /// logging and error wrapping as the other server calls.
        /// </summary>
        public panoramaInformation getPanoramaInformation(fileInformation fileInformation, frameInformation frameInformation)
        {
            try
            {
                if (LogMessage != null)
                    LogMessage("=== Starting GetImageBytes website: " + Webserver + " ===");
                if (log.IsDebugEnabled) 
                    log.Debug("=== Starting GetImageBytes website: " + Webserver + " ===");

                if (LogMessage != null)
                    LogMessage("=== Server version: " + upload.getServerVersion(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()) + " ===");
                if (log.IsInfoEnabled)
                    log.Info("=== Server version: " + upload.getServerVersion(System.Reflection.Assembly.GetExecutingAssembly().GetName().Name, System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString()) + " ===");

                return upload.getImageInformation(Settings.Default.WEBSERVICE_USERNAME, Settings.Default.WEBSERVICE_PASSWORD, fileInformation, frameInformation);
            }
            catch (WebException web)
            {
                if (LogMessage != null)
                    LogMessage("WEB ERROR:" + web);
                if (log.IsErrorEnabled) 
                    log.Error(web);
                throw new System.Exception("error in communicating with the server url:" + Webserver + "\nerror" + web);
            }
            catch (SoapException soap)
            {
                if (LogMessage != null)
                    LogMessage("SOAP ERROR:" + soap);
                if (log.IsErrorEnabled) 
                    log.Error(soap);
                throw new System.Exception("error in communicating with the server url:" + Webserver + "\nerror" + soap);
            }
        }
        #endregion

        #region project guessing
        /// <summary>
        /// Returns the first path segment, uppercased, that has the form
        /// H-&lt;integer&gt;-&lt;integer&gt;. For "c:\data\h-12-3\run1", the segment "H-12-3" gives
        /// "12", then the part after index 5 gives "3", and "H-12-3" is returned. If no segment
        /// matches, "unknown project" is returned.
        /// </summary>
        public static string SuggestProjectName(string filename)
        {
            string upcasefilename = filename.ToUpper();
            string[] dirs = upcasefilename.Split(Path.DirectorySeparatorChar);
            foreach (string dir in dirs)
            {
                try
                {
                    if (!dir.StartsWith("H-")) continue;

                    // Index 2 is just past the "H-" prefix.
                    int seperator = 2;
                    int nextPos = dir.Substring(seperator).IndexOf("-");

                    if (nextPos < 0) continue;

                    String tmpdir = dir.Substring(seperator, nextPos);
                    int i = 0;
                    if (!int.TryParse(tmpdir, out i)) continue;

                    // Moves past the first number and its dash. For "H-12-3" this is 2 + 2 + 1 =
                    // 5, leaving "3".
                    seperator = seperator + nextPos + 1;
                    tmpdir = dir.Substring(seperator);
                    if (!int.TryParse(tmpdir, out i)) continue;

                    return dir;
                }
                catch { continue; }
            }

            return "unknown project";
        }

        /// <summary>
        /// Returns what follows the project name in the uppercased path, skipping one separator
        /// character. With project "H-12-3", "c:\x\h-12-3\run1.avi" gives "RUN1.AVI". The path is
        /// uppercased, so the project name must be uppercase to match, as SuggestProjectName
        /// returns it.
        /// </summary>
        public static string SuggestFileName(string path, String projectname)
        {
            string upcasepath = path.ToUpper();
            int pos = upcasepath.IndexOf(projectname);
            // A match anywhere, including the very start of the path, is used. With no match the
            // whole path is returned, uppercased.
            if (pos >= 0)
                return upcasepath.Substring(System.Math.Min(pos + projectname.Length + 1, upcasepath.Length));
            return upcasepath;
        }
        #endregion
    }
}
