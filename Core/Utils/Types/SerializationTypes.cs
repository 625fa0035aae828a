/*
 * Declares a category enum and a serializable index record with timestamp, device and offset.
 */
using System;

namespace Core.Utils.Types
{
    public enum SerializebleType
    {
        /// <summary>
        /// Numbering starts at 1, so a default value of 0 names no member.
        /// </summary>
        Command = 1,
        Image = 2,
        GPS = 3,
        Grabber = 4
    }

    [Serializable]
    public struct SerializebleIndexEntry 
    {
        public int index;

        public int localIndex;

        public DateTime stamp;

        public string device;

        public decimal offset;
    }
}
