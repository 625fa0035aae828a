namespace Core.Utils.Types
{
    using System;
    using ProtoBuf;

    [Serializable()]
    [ProtoContract]
    public class EventMarker : SerializableObject
    {
        /// <summary>
        /// None of these members has a ProtoMember and the class is not in any ProtoInclude, so
        /// protobuf serialization keeps nothing.
        /// </summary>
        public int ID { get; set; }

        public Delegate function { get; set; }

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
