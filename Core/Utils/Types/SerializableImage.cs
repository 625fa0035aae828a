using System;
using ProtoBuf;

namespace Core.Utils.Types
{
    /// <summary>
    /// No ProtoMember attributes and no include, so only the TelvirenObject index and stamp would
    /// survive protobuf serialization.
    /// </summary>
    [Serializable()]
    [ProtoContract()]
    public class OldSerializebleImage: TelvirenObject
    {
        public int cam { get; set; }
        public byte[] imageData { get; set; }

        public string type;
    }

    [Serializable()]
    [ProtoContract()]
    public class SerializablePose : TelvirenObject
    {
        public double Qw { get; set; }
        public double Qx { get; set; }
        public double Qy { get; set; }
        public double Qz { get; set; }
    }



    [Serializable()]
    [ProtoContract()]
    public class SerializebleWav : TelvirenObject
    {
        public int mic { get; set; }
        public byte[] wavData { get; set; }

        public string type;
    }


    /// <summary>
    /// Image subtypes use tags 30-36; tags 20-23 belong to the TelvirenObject level, and the two sets
    /// must not be confused.
    /// </summary>
    [Serializable()]
    [ProtoContract()]
    [ProtoInclude(30, typeof(SerializebleConvertedLordeTec))]
    [ProtoInclude(31, typeof(SerializebleValvobexImage))]
    [ProtoInclude(32, typeof(SerializebleLadyBugImage))]
    [ProtoInclude(33, typeof(SerializebleProcessedLordeTec))]
    [ProtoInclude(34, typeof(SerializebleProsilicaImage))]
    [ProtoInclude(35, typeof(SerializebleVirtualCamImage))]
    [ProtoInclude(36, typeof(SerializebleStream))]
    public class SerializebleImage : TelvirenObject
    {

        [ProtoMember(3)]
        public int cam { get; set; }
        [ProtoMember(4)]
        public byte[] imageData { get; set; }
        [ProtoMember(5)]
        public bool lastImage { get; set; }
        /// <summary>
        /// Subtype constructors preset type, so deserialized data that omits field 6 keeps the
        /// subclass default.
        /// </summary>
        [ProtoMember(6)]
        public string type { get; set; }  // needed when sending streaming video frame
        [ProtoMember(7)]
        public int lowStamp { get; set; } // needed when sending streaming video frame
        [ProtoMember(8)]
        public int highStamp { get; set; } // needed when sending streaming video frame
        [ProtoMember(9)]
        public bool passthrough { get; set; } // needed when sending hw decoded mpeg frame

        public SerializebleImage()
        {
            passthrough = false;
        }

    }

    [Serializable()]
    [ProtoContract()]
    public class SerializebleProcessedLordeTec : SerializebleImage
    {
        public SerializebleProcessedLordeTec()
        {
            type = "Unknown";
        }
    }
    [Serializable()]
    [ProtoContract()]
    public class SerializebleConvertedLordeTec : SerializebleImage
    {
        public SerializebleConvertedLordeTec()
        {
            type = "Converted";
        }
    }

    [Serializable()]
    [ProtoContract()]
    public class SerializebleValvobexImage : SerializebleImage
    {
        public SerializebleValvobexImage()
        {
            type = "Valvobex";
        }
    }

    [Serializable()]
    [ProtoContract()]
    public class SerializebleLadyBugImage : SerializebleImage
    {
        public SerializebleLadyBugImage()
        {
            type = "LadyBug";
        }
    }

    [Serializable()]
    [ProtoContract()]
    public class SerializebleProsilicaImage : SerializebleImage
    {
        public SerializebleProsilicaImage()
        {
            type = "Prosilica";
        }
    }

    [Serializable()]
    [ProtoContract()]
    public class SerializebleStream : SerializebleImage
    {
        [ProtoMember(10)]
        public UInt32 pts { get; set; } // presentation timestamp
        [ProtoMember(11)]
        public bool keyframe { get; set; }  // frame can be decoded without any other frames
        [ProtoMember(12)]
        public Codec codec { get; set; } // codec used to store the stream
        [ProtoMember(13)]
        public UInt32 dataPacketLength { get; set; } // data packet length of encoded frame (used when socket stream is non blocking)
        /// <summary>
        /// Resets every stream field, passthrough included, so a stream frame starts as a non-key
        /// frame with pts 0 and no packet length.
        /// </summary>
        public SerializebleStream()
        {
            type = "VIDEOSTREAM";
            pts = 0;
            keyframe = false;
            passthrough = false;
            dataPacketLength = 0;
        }
    }
}
