/*
 * Calls the Manager service over SOAP: ManagerService wraps each remote operation in a method that
 * packs its arguments into an object array, hands them to the inherited Invoke and casts the first
 * returned value to the declared result type. The four classes after it are the XML shapes of the
 * records sent to and read back from those calls. Every call except getServerVersion sends a user
 * name and password as its first two arguments, and most of them also take a fileInformation, some
 * with a frameInformation or projectionInformation.
 */
using System;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;
using Core.Utils.Frame.Properties;

namespace Core.Utils.Frame.nu.telviren.geoviewer.Manager
{
    /// <summary>
    /// SOAP client of the mapping server's Manager service (document/literal, wrapped). The
    /// endpoint comes from the settings of Core.Utils.Frame and can be changed through Url.
    /// </summary>
    [WebServiceBinding(Name = "ManagerPortBinding", Namespace = ManagerService.Namespace)]
    public class ManagerService : SoapHttpClientProtocol
    {
        internal const string Namespace = "http://manager.geoviewer.telviren.nu/";

        public ManagerService()
        {
            // Each new client reads the endpoint from the settings once, so a later change to the
            // setting affects only clients created afterwards.
            Url = Settings.Default.Core_Utils_Frame_nu_telviren_geoviewer_Manager_ManagerService;
        }

        /// <summary>
        /// An empty SOAP action is sent, request and response elements are in the service
        /// namespace, and the result element is named return, which is what the reply has to
        /// contain.
        /// </summary>
        [SoapDocumentMethod("", RequestNamespace = Namespace, ResponseNamespace = Namespace)]
        [return: XmlElement("return")]
        public string getServerVersion(string application, string version)
        {
            // Invoke returns the out values with the return value first, so index 0 is the result;
            // a SOAP fault from the server is thrown as a SoapException instead.
            return (string)Invoke("getServerVersion", new object[] { application, version })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = Namespace, ResponseNamespace = Namespace)]
        public void deleteFileInformation(string username, string password, fileInformation file)
        {
            // No result is read; the call succeeds when Invoke returns without throwing.
            Invoke("deleteFileInformation", new object[] { username, password, file });
        }

        [SoapDocumentMethod("", RequestNamespace = Namespace, ResponseNamespace = Namespace)]
        [return: XmlElement("return")]
        public fileInformation[] getAllFileInformation(string username, string password)
        {
            return (fileInformation[])Invoke("getAllFileInformation", new object[] { username, password })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = Namespace, ResponseNamespace = Namespace)]
        [return: XmlElement("return")]
        public fileInformation getFileInformation(string username, string password, string filehash)
        {
            return (fileInformation)Invoke("getFileInformation", new object[] { username, password, filehash })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = Namespace, ResponseNamespace = Namespace)]
        [return: XmlElement("return")]
        public projectionInformation[] getAllProjectionInformation(string username, string password)
        {
            return (projectionInformation[])Invoke("getAllProjectionInformation", new object[] { username, password })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = Namespace, ResponseNamespace = Namespace)]
        [return: XmlElement("return")]
        public fileInformation setInformation(string username, string password, fileInformation file, projectionInformation projection)
        {
            // The server's answer is deserialized into a new object and returned; the file passed
            // in is not updated.
            return (fileInformation)Invoke("setInformation", new object[] { username, password, file, projection })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = Namespace, ResponseNamespace = Namespace)]
        [return: XmlElement("return")]
        public fileInformation setImageInformation(string username, string password, fileInformation file, projectionInformation projection, frameInformation frame)
        {
            // Like setInformation but also sends one frame, including its image bytes, so the
            // request grows with the image size.
            return (fileInformation)Invoke("setImageInformation", new object[] { username, password, file, projection, frame })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = Namespace, ResponseNamespace = Namespace)]
        [return: XmlElement("return")]
        public frameInformation[] getAllFrameInformation(string username, string password, fileInformation file)
        {
            return (frameInformation[])Invoke("getAllFrameInformation", new object[] { username, password, file })[0];
        }

        [SoapDocumentMethod("", RequestNamespace = Namespace, ResponseNamespace = Namespace)]
        [return: XmlElement("return")]
        public panoramaInformation getImageInformation(string username, string password, fileInformation file, frameInformation frame)
        {
            // The answer is read into panoramaInformation, which declares no members, so only
            // whether the call returns or throws can be observed.
            return (panoramaInformation)Invoke("getImageInformation", new object[] { username, password, file, frame })[0];
        }
    }

    /// <summary>
    /// A recording on the server; negative numbers mark values not known yet.
    /// </summary>
    [XmlType(Namespace = ManagerService.Namespace)]
    public class fileInformation
    {
        public long fileId { get; set; }
        public string filehash { get; set; }
        public string projectname { get; set; }
        public string filename { get; set; }
        public long lastLegacyNumer { get; set; }
        public double frameDistance { get; set; }
    }

    /// <summary>
    /// How the images of a camera are projected; angles in degrees.
    /// </summary>
    [XmlType(Namespace = ManagerService.Namespace)]
    public class projectionInformation
    {
        public long cameraId { get; set; }
        public string configurationname { get; set; }
        public string cameraname { get; set; }
        public string display { get; set; }
        public double fov { get; set; }
        public double azimuth { get; set; }
        public double bank { get; set; }
        public double elevation { get; set; }
    }

    /// <summary>
    /// One frame with its JPEG image and pose; traveldate is sent only when traveldateSpecified.
    /// </summary>
    [XmlType(Namespace = ManagerService.Namespace)]
    public class frameInformation
    {
        public long legacyNumber { get; set; }
        /// <summary>
        /// The image is written as base64 text inside the element; a null array leaves the element
        /// out.
        /// </summary>
        [XmlElement(DataType = "base64Binary")]
        public byte[] image { get; set; }
        public double latitude { get; set; }
        public double longitude { get; set; }
        public double travelcourse { get; set; }
        public DateTime traveldate { get; set; }
        /// <summary>
        /// XmlSerializer treats a bool named after a member plus Specified as that member's
        /// presence flag; it starts false, so a caller who sets traveldate must also set this to
        /// true, and after reading it tells whether the reply held a traveldate.
        /// </summary>
        [XmlIgnore]
        public bool traveldateSpecified { get; set; }
        public double roll { get; set; }
        public double pitch { get; set; }
    }

    /// <summary>
    /// The panorama the server holds for a frame.
    /// </summary>
    [XmlType(Namespace = ManagerService.Namespace)]
    public class panoramaInformation
    {
    }
}
