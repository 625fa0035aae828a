using System;

namespace Telviren.SDK.Data.Types
{
    /// <summary>
    /// An encoded still image of one camera, as the SDK reads it from a recording.
    /// </summary>
    public class SerializebleImage
    {
        public int index { get; set; }

        public DateTime stamp { get; set; }

        /// <summary>
        /// The camera number; 0 or less when unknown.
        /// </summary>
        public int cam { get; set; }

        public byte[] imageData { get; set; }
    }

    /// <summary>
    /// An encoded frame of a video stream with the codec needed to decode it.
    /// </summary>
    public class SerializebleStream : SerializebleImage
    {
        public uint pts { get; set; }

        public bool keyframe { get; set; }

        public Codec codec { get; set; }

        public uint dataPacketLength { get; set; }
    }
}
