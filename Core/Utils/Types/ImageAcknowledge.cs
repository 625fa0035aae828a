/*
 * Player commands that acknowledge images by camera ID, either one at a time or as a list sent in
 * a single message.
 */
using System;
using ProtoBuf;
using log4net;
using System.Collections.Generic;

namespace Core.Utils.Types
{
    [Serializable]
    [ProtoContract]
    public class ImageAcknowledge : PlayerCommand
    {
        [ProtoMember(1)]
        public int camID;

        public ImageAcknowledge()
        { }

        public ImageAcknowledge(int ID)
        {
            camID = ID;
        }
    }

    [Serializable]
    [ProtoContract]
    public class ImageAcknowledgeArray : PlayerCommand
    {
        [ProtoMember(1)]
        public List<ImageAcknowledge> Acks;

        public ImageAcknowledgeArray()
        {
            // Starts with an empty list, so Acks is not null after default construction.
            Acks = new List<ImageAcknowledge>();
        }

        public ImageAcknowledgeArray(List<ImageAcknowledge> a)
        {
            // Keeps the caller's list itself, not a copy, so later changes to it show here; a null
            // argument leaves Acks null.
            Acks = a;
        }
    }

}
