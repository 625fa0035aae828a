using Core.Utils.Types;

namespace Telviren.SDK.Decoding.Interfaces.Media
{
    /// <summary>
    /// How the frames of a video are encoded.
    /// </summary>
    public interface IVideoCodec
    {
        CodecID Codec { get; }

        PixelFormat PixelFormat { get; }

        uint Width { get; }

        uint Height { get; }

        uint CodedWidth { get; }

        uint CodedHeight { get; }
    }
}
