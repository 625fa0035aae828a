/*
 * Mirrors a fixed 120-byte native GGA record so it can be marshalled or copied straight from
 * unmanaged memory, and renders its fields as indented, labelled text through ToString.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace Core.Utils.LadyBug
{
    /// <summary>
    /// Explicit offsets pin each field to its native byte position. The gaps at bytes 6-7 and 26-31
    /// keep the next values on their boundaries, and Size holds the total at 120 even though
    /// ulReserved ends at byte 116.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 120)]
    public unsafe struct LadybugNMEAGPGGA
    {
        /// <summary>
        /// I1 marshals the flag as one byte rather than the default four-byte Win32 BOOL, so it
        /// fits the single byte before ucGGAHour.
        /// </summary>
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.I1)]
        public Boolean bValidData;

        [FieldOffset(1)]
        public Byte ucGGAHour;

        [FieldOffset(2)]
        public Byte ucGGAMinute;

        [FieldOffset(3)]
        public Byte ucGGASecond;

        [FieldOffset(4)]
        public UInt16 wGGASubSecond;

        [FieldOffset(8)]
        public Double dGGALatitude;

        [FieldOffset(16)]
        public Double dGGALongitude;

        [FieldOffset(24)]
        public Byte ucGGAGPSQuality;

        [FieldOffset(25)]
        public Byte ucGGANumOfSatsInUse;

        [FieldOffset(32)]
        public Double dGGAHDOP;

        [FieldOffset(40)]
        public Double dGGAAltitude;

        [FieldOffset(48)]
        public Double dGGAHeightOfGeoid;

        [FieldOffset(56)]
        public UInt32 ulCount;

        [FieldOffset(60)]
        public fixed UInt32 ulReserved[14];

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("GGA:\n");
            sb.AppendFormat("\tValid data: {0}\n", this.bValidData ? "True" : "False");
            sb.AppendFormat("\tHour / Minute / Second / Millisecond: {0} / {1} / {2} / {3}\n", ucGGAHour, ucGGAMinute, ucGGASecond, wGGASubSecond);
            sb.AppendFormat("\tLatitude / Longitude: {0} / {1}\n", dGGALatitude, dGGALongitude);
            sb.AppendFormat("\tQuality: {0}\n", ucGGAGPSQuality);
            sb.AppendFormat("\tNumber of sats: {0}\n", ucGGANumOfSatsInUse);
            sb.AppendFormat("\tHDOP: {0}\n", dGGAHDOP);
            sb.AppendFormat("\tAltitude: {0}\n", dGGAAltitude);
            sb.AppendFormat("\tHeight of geoid: {0}\n", dGGAHeightOfGeoid);
            sb.AppendFormat("\tCount: {0}\n", ulCount);
            return sb.ToString();
        }
    }
}
