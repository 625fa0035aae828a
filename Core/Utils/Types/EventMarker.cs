/*
 * Pairs an ID and icon name, serialized by protobuf-net under tags 1 and 2, with a delegate kept
 * only in memory.
 */
namespace Core.Utils.Types
{
    using System;
    using ProtoBuf;

    [Serializable()]
    [ProtoContract]
    public class EventMarker : SerializableObject
    {
        /// <summary>
        /// The delegate is not sent.
        /// </summary>
        [ProtoMember(1)]
        public int ID { get; set; }

        /// <summary>
        /// Lacking ProtoMember, this stays null on deserialized copies.
        /// </summary>
        public Delegate function { get; set; }

        [ProtoMember(2)]
        public string iconName { get; set; }

        public EventMarker()
        {
        }

        public EventMarker(string icon)
        {
            this.iconName = icon;
        }
    }
}
