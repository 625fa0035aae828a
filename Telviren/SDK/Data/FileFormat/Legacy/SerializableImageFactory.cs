using Core.Utils.Types;
using Telviren.SDK.Decoding.Interfaces;
using Telviren.SDK.Interfaces.Messages.Data;

namespace Telviren.SDK.Data.FileFormat.Legacy
{
    /// <summary>
    /// Turns encoded images of a recording into the legacy image records of the viewer.
    /// </summary>
    public static class SerializableImageFactory
    {
        /// <summary>
        /// A video frame of a codec other than MJPEG becomes a stream frame with its codec; any
        /// other image (a JPEG, or an MJPEG frame) becomes a still image.
        /// </summary>
        public static Types.SerializebleImage ConvertToSerializableImage(IEncodedImage encodedImage)
        {
            var video = encodedImage as IVideo;
            if (video != null && video.VideoCodec != null && video.VideoCodec.Codec != CodecID.MJPEG)
            {
                var codec = video.VideoCodec;
                return new Types.SerializebleStream
                {
                    cam = encodedImage.CameraIndex,
                    imageData = encodedImage.Data,
                    keyframe = true,
                    dataPacketLength = (uint)encodedImage.Data.Length,
                    codec = new Types.Codec
                    {
                        codecID = codec.Codec,
                        codecType = CodecType.AVMEDIA_TYPE_VIDEO,
                        width = (int)codec.Width,
                        height = (int)codec.Height,
                        codedWidth = (int)codec.CodedWidth,
                        codedHeight = (int)codec.CodedHeight,
                        pixelFormat = codec.PixelFormat,
                        rational = video.TimeBase == null ? new Types.Rational() : new Types.Rational { num = (int)video.TimeBase.Numerator, den = (int)video.TimeBase.Denominator },
                    },
                };
            }
            return new Types.SerializebleImage { cam = encodedImage.CameraIndex, imageData = encodedImage.Data };
        }

        /// <summary>
        /// A Ladybug frame is one stippled buffer; its size comes from the video codec when the
        /// image is a video frame.
        /// </summary>
        public static Types.SerializableLadybugImage ConvertToSerializableLadybugImage(IEncodedImage encodedImage)
        {
            var video = encodedImage as IVideo;
            return new Types.SerializableLadybugImage
            {
                pData = encodedImage.Data,
                uiDataSizeBytes = (uint)encodedImage.Data.Length,
                bStippled = true,
                uiCols = video != null && video.VideoCodec != null ? video.VideoCodec.Width : 0,
                uiRows = video != null && video.VideoCodec != null ? video.VideoCodec.Height : 0,
            };
        }
    }
}
