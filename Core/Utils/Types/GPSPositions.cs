/*
 * Describes a range of GPS positions by a start and a count, with the positions themselves carried
 * as a byte array.
 */
using System;
using ProtoBuf;
using log4net;

namespace Core.Utils.Types
{
    [Serializable]
    [ProtoContract]
    public class GPSPositions: SerializableObject
    {
        [ProtoMember(1)]
        public byte[] GPSListByteArray;

        [ProtoMember(2)]
        public double startPosition;

        [ProtoMember(3)]
        public double nrOfPositions;
                
        /// <summary>
        /// Sets only the range; GPSListByteArray stays null until it is assigned.
        /// </summary>
        public GPSPositions(double start, double total2Retrieve)
        {
            startPosition = start;
            nrOfPositions = total2Retrieve;
        }

        /// <summary>
        /// Sets both values to -1.0 to mark the range as unset.
        /// </summary>
        public GPSPositions()
        {
            startPosition = -1.0;
            nrOfPositions = -1.0;
        }
    }
}
