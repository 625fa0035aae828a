using System;
using Core.Utils.Types;

namespace Telviren.SDK.Data.Types
{
    /// <summary>
    /// Codec settings of a video stream; -1 marks a numeric setting as unset.
    /// </summary>
    public class Codec
    {
        public Guid guid { get; set; }
        public CodecID codecID { get; set; }
        public CodecType codecType { get; set; }
        public int bitRate { get; set; } = -1;
        public int width { get; set; } = -1;
        public int height { get; set; } = -1;
        public int gopSize { get; set; } = -1;
        public Rational rational { get; set; } = new Rational();
        public PixelFormat pixelFormat { get; set; }
        public byte[] extradata { get; set; }
        public int codecTag { get; set; } = -1;
        public int idctAlgo { get; set; } = -1;
        public int streamCodecTag { get; set; } = -1;
        public int codedWidth { get; set; } = -1;
        public int codedHeight { get; set; } = -1;
    }

    /// <summary>
    /// A time base: num / den seconds.
    /// </summary>
    public class Rational
    {
        public int num { get; set; }
        public int den { get; set; }
    }
}
