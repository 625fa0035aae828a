/*
 * Holds plain settings for uploading a file to a server: credentials, project name, server URL and
 * file name.
 */
using ProtoBuf;
using log4net;
namespace Core.Utils.Types
{
    public class UploadServerConfiguration
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string Projectname { get; set; }
        public string Filename { get; set; }
        public string ServerURL { get; set; }
        /// <summary>
        /// Filename and fileName are two separate properties that differ only in case.
        /// </summary>
        public string fileName { get; set; }
    }
}
