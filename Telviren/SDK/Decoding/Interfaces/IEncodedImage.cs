namespace Telviren.SDK.Decoding.Interfaces
{
    /// <summary>
    /// A still encoded image (such as a JPEG) or an encoded video frame.
    /// </summary>
    public interface IEncodedImage
    {
        /// <summary>
        /// The number of the camera that took the image; 0 when unknown.
        /// </summary>
        int CameraIndex { get; }

        byte[] Data { get; }
    }
}
