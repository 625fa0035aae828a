using System.IO;
using System.Xml.Serialization;
using Telviren.SDK.Interfaces;

namespace Telviren.SDK.Data.Types
{
    /// <summary>
    /// The inertial unit offsets of a recording, kept as XML in its IMU.hsf file.
    /// </summary>
    public class IMUSettings : IIMUSettings
    {
        public decimal Roll { get; set; }
        public decimal Pitch { get; set; }
        public decimal Yaw { get; set; }
        public decimal Tx { get; set; }
        public decimal Ty { get; set; }
        public decimal Tz { get; set; }

        public void Save(string path)
        {
            using (var stream = new FileStream(path, FileMode.Create))
            {
                new XmlSerializer(typeof(IMUSettings)).Serialize(stream, this);
            }
        }

        /// <summary>Reads the settings that Save wrote.</summary>
        public static IMUSettings LoadFromHsf(string path)
        {
            using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                return (IMUSettings)new XmlSerializer(typeof(IMUSettings)).Deserialize(stream);
            }
        }
    }
}
