using System.IO;
using System.Xml.Serialization;

namespace Telviren.SDK.Data.Types
{
    /// <summary>
    /// A camera setup built by the SDK. It is stored in the XML form of the viewer's
    /// Core.Models.Types.CameraServerConfiguration, so the viewer loads it with CreateFromFile.
    /// </summary>
    public class CameraServerConfiguration : Core.Models.Types.CameraServerConfiguration
    {
        /// <summary>
        /// Writes the setup as path\name, replacing an existing file.
        /// </summary>
        public static new void Save(CameraServerConfiguration configuration, string path, string name)
        {
            var serializer = new XmlSerializer(typeof(CameraServerConfiguration), new XmlRootAttribute("CameraServerConfiguration"));
            using (var stream = new FileStream(Path.Combine(path, name), FileMode.Create))
            {
                serializer.Serialize(stream, configuration);
            }
        }
    }
}
