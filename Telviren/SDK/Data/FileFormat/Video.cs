/*
 * Protobuf contracts for an encoded video frame and its codec description, as held in a recording
 * message's Videos list; the Ladybug codec is a VideoCodec subtype with its own stippled format.
 */
using Core.Utils.Types;
using ProtoBuf;
using Telviren.SDK.Decoding.Interfaces.Media;
using Telviren.SDK.Interfaces.Messages.Data;

namespace Telviren.SDK.Data.FileFormat
{
    /// <summary>
    /// An encoded video frame as stored in a message.
    /// </summary>
    [ProtoContract]
    public class Video : IVideo
    {
        [ProtoMember(1)]
        public int CameraIndex { get; set; }

        [ProtoMember(2)]
        public byte[] Data { get; set; }

        [ProtoMember(3)]
        public VideoCodec VideoCodec { get; set; }

        [ProtoMember(4)]
        public TimeBase TimeBase { get; set; }

        /// <summary>
        /// Returns the concrete codec through IVideo's interface-typed property.
        /// </summary>
        IVideoCodec IVideo.VideoCodec
        {
            get { return VideoCodec; }
        }
    }

    /// <summary>
    /// ProtoInclude tag 10 lets a LadybugVideoCodec held in a VideoCodec member be written with its
    /// subtype and read back as one; the tag must not clash with the base members 1 to 6.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(10, typeof(LadybugVideoCodec))]
    public class VideoCodec : IVideoCodec
    {
        [ProtoMember(1, IsRequired = true)]
        public CodecID Codec { get; set; }

        [ProtoMember(2, IsRequired = true)]
        public PixelFormat PixelFormat { get; set; }

        [ProtoMember(3)]
        public uint Width { get; set; }

        [ProtoMember(4)]
        public uint Height { get; set; }

        [ProtoMember(5)]
        public uint CodedWidth { get; set; }

        [ProtoMember(6)]
        public uint CodedHeight { get; set; }
    }

    [ProtoContract]
    public class LadybugVideoCodec : VideoCodec, ILadybugVideoCodec
    {
        /// <summary>
        /// Numbered 1 within the subtype's own member set, which protobuf-net keeps apart from the
        /// base members.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public LadybugStippledFormat StippledFormat { get; set; }
    }
}
