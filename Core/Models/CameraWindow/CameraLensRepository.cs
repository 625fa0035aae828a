/*
 * Stores camera, lens, sensor and sensor-size records and moves them to and from an XML file.
 * Records point at one another by name in the file. Load turns those names back into object
 * references, so objects built from a file come back linked.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

using Core.Models.Types;

namespace Core.Models.CameraWindow
{
    public class CameraLensRepository
    {
        public List<CameraLensInfo> CameraLensInfos { get; set; }

        public List<CameraInfo> CameraInfos { get; set; }

        public List<LensInfo> LensInfos { get; set; }

        public List<SensorInfo> SensorInfos { get; set; }

        public List<SensorSizeInfo> SensorSizeInfos { get; set; }

        /// <summary>
        /// The lists start out empty, so a new repository can be filled and saved without null
        /// checks.
        /// </summary>
        public CameraLensRepository()
        {
            this.CameraLensInfos = new List<CameraLensInfo>();
            this.CameraInfos = new List<CameraInfo>();
            this.LensInfos = new List<LensInfo>();
            this.SensorInfos = new List<SensorInfo>();
            this.SensorSizeInfos = new List<SensorSizeInfo>();
        }

        public static CameraLensRepository Load(string fileName)
        {
            // A missing file returns null rather than throwing.
            if (File.Exists(fileName))
            {
                FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);

                XmlSerializer serializer = new XmlSerializer(typeof(CameraLensRepository));
                CameraLensRepository repository = serializer.Deserialize(fs) as CameraLensRepository;

                fs.Dispose();

                // Re-hookup sensor infos with sensor size infos
                foreach (SensorInfo si in repository.SensorInfos)
                {
                    // First throws InvalidOperationException if no record has the referenced name.
                    // When names are duplicated, the earliest record in the list wins.
                    si.SensorSizeInfo = repository.SensorSizeInfos.First(ssi => si.SensorSizeInfoName == ssi.Name);
                }

                // Re-hookup camera infos with sensor infos
                foreach (CameraInfo ci in repository.CameraInfos)
                {
                    ci.SensorInfo = repository.SensorInfos.First(si => si.Name == ci.SensorInfoName);
                }

                // Re-hookup cameralens infos with camera infos and sensor infos
                foreach (CameraLensInfo cli in repository.CameraLensInfos)
                {
                    // Each camera-lens record needs both a matching camera and a matching lens by
                    // name; if either is missing, the load throws.
                    cli.CameraInfo = repository.CameraInfos.First(ci => ci.Name == cli.CameraInfoName);
                    cli.LensInfo = repository.LensInfos.First(li => li.Name == cli.LensInfoName);
                }

                return repository;
            }

            return null;
        }

        public void Save(string fileName)
        {
            // FileMode.Create replaces any existing file at this path.
            FileStream fs = new FileStream(fileName, FileMode.Create);
            XmlSerializer serializer = new XmlSerializer(typeof(CameraLensRepository));
            serializer.Serialize(fs, this);
            fs.Dispose();
        }
    }
}
