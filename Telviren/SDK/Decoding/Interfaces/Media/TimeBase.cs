using ProtoBuf;

namespace Telviren.SDK.Decoding.Interfaces.Media
{
    /// <summary>
    /// The unit of a video's time stamps, in seconds: Numerator / Denominator.
    /// </summary>
    [ProtoContract]
    public class TimeBase
    {
        [ProtoMember(1)]
        public uint Numerator { get; set; }

        [ProtoMember(2)]
        public uint Denominator { get; set; }
    }
}
