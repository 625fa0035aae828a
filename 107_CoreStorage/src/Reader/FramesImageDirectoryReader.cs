using System.IO;
using System.Text.RegularExpressions;
using Core.Utils.Types;

namespace Core.Storage.Reader
{
    /// <summary>
    /// Plays a folder of single image files described by its frames.xml: every image row names
    /// one image file (relative to the folder) that is sent whole. The camera number is the
    /// number after "cam" in the file name, 0 without one.
    /// </summary>
    public class FramesImageDirectoryReader : StorageReader
    {
        private static readonly Regex CameraPattern = new Regex(@"cam(\d+)", RegexOptions.IgnoreCase);

        private string _path;

        protected override void SetFileReaderPath(string path)
        {
            _path = path;
            base.SetFileReaderPath(path);
        }

        protected override SerializebleImage GetNextImageFromStream(string device, long offset)
        {
            string file = Path.Combine(_path, device);
            if (!File.Exists(file))
                return null;

            Match camera = CameraPattern.Match(Path.GetFileNameWithoutExtension(file));
            return new SerializebleImage
            {
                cam = camera.Success ? int.Parse(camera.Groups[1].Value) : 0,
                imageData = File.ReadAllBytes(file),
                type = Path.GetExtension(file).TrimStart('.').ToLowerInvariant()
            };
        }
    }
}
