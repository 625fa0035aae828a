using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Decoding.Interfaces.Media;

namespace Telviren.SDK.Interfaces.Messages.Data
{
    /// <summary>
    /// One encoded video frame carried by a message.
    /// </summary>
    public interface IVideo : IEncodedImage
    {
        IVideoCodec VideoCodec { get; }

        TimeBase TimeBase { get; }
    }
}
