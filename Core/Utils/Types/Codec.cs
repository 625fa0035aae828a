/*
 * Carries the settings of one media stream's codec in a form that both .NET binary serialization
 * and protobuf-net can write; protobuf-net keys each member by its ProtoMember number. The
 * constructor fills most numbers with -1 and the enums with none or unknown values, so a setting
 * that was never filled in can be told apart from a real zero. ToString turns the values into a
 * readable text block, one per line.
 */
using System;
using ProtoBuf;
using System.Text;

namespace Core.Utils.Types
{
    /// <summary>
    /// Each ProtoMember number identifies its member on the wire, so renumbering or reusing a
    /// number stops older data from reading back correctly.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class Codec
    {
        #region [--ProtoMembers --]

        [ProtoMember(1)]
        public Guid guid { get; set; }

        [ProtoMember(2)]
        public CodecID codecID { get; set; }

        [ProtoMember(3)]
        public CodecType codecType { get; set; }

        [ProtoMember(4)]
        public int bitRate { get; set; }

        [ProtoMember(5)]
        public int width { get; set; }

        [ProtoMember(6)]
        public int height { get; set; }

        [ProtoMember(7)]
        public int gopSize { get; set; }

        [ProtoMember(8)]
        public Rational rational { get; set; }

        [ProtoMember(9)]
        public PixelFormat pixelFormat { get; set; }

        [ProtoMember(10)]
        public byte[] extradata { get; set; }

        [ProtoMember(11)]
        public int codecTag { get; set; }

        [ProtoMember(12)]
        public int idctAlgo { get; set; }
        

        [ProtoMember(13)]
        public int streamCodecTag { get; set; }

        [ProtoMember(14)]
        public int codedWidth { get; set; }

        [ProtoMember(15)]
        public int codedHeight { get; set; }

        #endregion

        /// <summary>
        /// Every int starts at -1 as an unset marker, while guid and pixelFormat keep their type
        /// defaults.
        /// </summary>
        public Codec()
        {
            codecID = CodecID.CODEC_ID_NONE;
            bitRate = -1;
            codecType = CodecType.AVMEDIA_TYPE_UNKNOWN;
            codecTag = -1;
            codedHeight = -1;
            codedWidth = -1;
            extradata = null;
            gopSize = -1;
            height = -1;
            idctAlgo = -1;
            width = -1;
            streamCodecTag = -1;

            // A Rational is created so that ToString can call rational.ToString() without hitting
            // null; a new Rational prints "0 / 0".
            rational = new Rational();
        }

        /// <summary>
        /// A default Codec prints, for example, "Bitrate : -1" and "ExtraData : null"; guid and
        /// pixelFormat are not printed.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("CodecID : ");
            sb.AppendLine(codecID.ToString());
            sb.Append("Bitrate : ");
            sb.AppendLine(bitRate.ToString());
            sb.Append("CodecType : ");
            sb.AppendLine(codecType.ToString());
            sb.Append("CodecTag : ");
            sb.AppendLine(codecTag.ToString());
            sb.Append("CodedHeight : ");
            sb.AppendLine(codedHeight.ToString());
            sb.Append("ExtraData : ");
            // Only reports whether extradata is present, never its bytes or length.
            sb.AppendLine((extradata == null ? "null" : "filled"));
            sb.Append("GOPSize: ");
            sb.AppendLine(gopSize.ToString());
            sb.Append("IDCTAlgo : ");
            sb.AppendLine(idctAlgo.ToString());
            sb.Append("Height : ");
            sb.AppendLine(height.ToString());
            sb.Append("width : ");
            sb.AppendLine(width.ToString());
            sb.Append("streamCodecTag : ");
            sb.AppendLine(streamCodecTag.ToString());
            sb.Append("rational : ");
            sb.AppendLine(rational.ToString());
            return sb.ToString();
        }
    }
}
