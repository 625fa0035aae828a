// Stand-in for the native bundle adjuster's connector (sparse reconstruction of cameras from matched
// features), which no registry serves: the input is taken and dropped, and StartBundler reconstructs
// no camera. Compiled into Core (not as an assembly of its own) because it returns Telviren.Vision.SFM's
// SFMDataSet.
namespace Telviren.Vision.SFM.SparseReconstruction
{
    /// <summary>
    /// Hands the images, features and feature matches of a sequence to the bundle adjuster. No
    /// bundle adjuster is part of the build: the input is taken and dropped, and StartBundler
    /// reconstructs no camera.
    /// </summary>
    public class ConnectorWrapper
    {
        /// <summary>
        /// Folder for the adjuster's files; ends with a path separator.
        /// </summary>
        public void setWorkingDir(string dir)
        {
        }

        public void SetWidthAndHeight(uint image, uint width, uint height)
        {
        }

        /// <summary>
        /// Focal length in pixels for the images, and the weight of that estimate.
        /// </summary>
        public void SetFocalLengthAndWeight(float focalLength, float weight)
        {
        }

        /// <summary>
        /// A feature of an image at pixel (x, y) with the image's colour there.
        /// </summary>
        public void AddFeature(uint image, uint id, float x, float y, byte red, byte green, byte blue)
        {
        }

        /// <summary>
        /// A match between two features, given by their ids, of two images.
        /// </summary>
        public void AddMatch(uint firstImage, uint secondImage, ulong firstFeature, ulong secondFeature)
        {
        }

        /// <summary>
        /// Runs the reconstruction: without a bundle adjuster the result holds no camera.
        /// </summary>
        public SFMDataSet StartBundler()
        {
            return new SFMDataSet();
        }
    }
}
