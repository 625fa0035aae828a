/*
 * Defines fixed-layout value types that mirror NMEA GPS sentence records, one per sentence kind,
 * plus LadybugNMEAGPSData, which holds them all at fixed byte offsets in one 2344-byte block.
 * Every field has an explicit FieldOffset and every struct an explicit Size, so the managed layout
 * matches the unmanaged bytes only while both stay unchanged. The six sentence records defined
 * here each open with a one-byte validity flag and end with a count and reserved words. The
 * ToString overrides only format fields as text, and the composite joins its members' text.
 */
using System;
using System.Linq;
using System.Text;
using System.Runtime.InteropServices;

namespace Core.Utils.LadyBug
{
    #region GPS
    /// <summary>
    /// Size = 120 fixes the byte size whatever the fields cover. LadybugNMEAGPSData places
    /// dataGPZDA at 848, which is dataGPRMC's 728 plus these 120 bytes, so changing Size or an
    /// offset here shifts that layout.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 120)]
    public unsafe struct LadybugNMEAGPRMC
    {
        /// <summary>
        /// Marshalled as a single byte, so it takes only offset 0 and the time bytes can start at
        /// offset 1.
        /// </summary>
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.I1)]
        public bool bValidData;
        [FieldOffset(1)]
        public byte ucRMCHour;
        [FieldOffset(2)]
        public byte ucRMCMinute;
        [FieldOffset(3)]
        public byte ucRMCSecond;
        [FieldOffset(4)]
        public ushort wRMCSubSecond;
        /// <summary>
        /// Byte 7 is left unused so that the doubles start at 8, a multiple of their own size.
        /// </summary>
        [FieldOffset(6)]
        public byte ucRMCDataValid;
        [FieldOffset(8)]
        public double dRMCLatitude;
        [FieldOffset(16)]
        public double dRMCLongitude;
        [FieldOffset(24)]
        public double dRMCGroundSpeed;
        [FieldOffset(32)]
        public double dRMCCourse;
        [FieldOffset(40)]
        public byte ucRMCDay;
        [FieldOffset(41)]
        public byte ucRMCMonth;
        [FieldOffset(42)]
        public ushort wRMCYear;
        [FieldOffset(48)]
        public double dRMCMagVar;
        [FieldOffset(56)]
        public uint ulCount;
        /// <summary>
        /// The 14 reserved words run from byte 60 to 116, and the last 4 bytes up to Size are
        /// padding.
        /// </summary>
        [FieldOffset(60)]
        public fixed uint ulReserved[14];

        /// <summary>
        /// Builds a multi-line dump with one tab-indented line per field group, each ending in a
        /// newline.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("RMC:\n");
            sb.AppendFormat("\tValid data: {0}\n", bValidData);
            sb.AppendFormat("\tHour / Minute / Second / Millisecond: {0} / {1} / {2} / {3}\n", ucRMCHour, ucRMCMinute, ucRMCSecond, wRMCSubSecond);
            // The status byte is printed as the character with that code (e.g. 65 prints A),
            // whereas the GLL dump prints its status byte as a number.
            sb.AppendFormat("\tData valid: {0}\n", Convert.ToChar(ucRMCDataValid));
            sb.AppendFormat("\tLatitude / Longitude: {0} / {1}\n", dRMCLatitude, dRMCLongitude);
            sb.AppendFormat("\tGround speed: {0}\n", dRMCGroundSpeed);
            sb.AppendFormat("\tCourse: {0}\n", dRMCCourse);
            sb.AppendFormat("\tDay / Month / Year: {0} / {1} / {2}\n", ucRMCDay, ucRMCMonth, wRMCYear);
            sb.AppendFormat("\tMagnetic variation: {0}\n", dRMCMagVar);
            sb.AppendFormat("\tCount: {0}\n", ulCount);

            return sb.ToString();
        }
    }
    /// <summary>
    /// Fixed at 72 bytes, and dataGPVTG starts at 920 = 848 + 72 in LadybugNMEAGPSData.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 72)]
    public unsafe struct LadybugNMEAGPZDA
    {
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.I1)]
        public bool bValidData;
        [FieldOffset(1)]
        public byte ucZDAHour;
        [FieldOffset(2)]
        public byte ucZDAMinute;
        [FieldOffset(3)]
        public byte ucZDASecond;
        [FieldOffset(4)]
        public ushort wZDASubSecond;
        [FieldOffset(6)]
        public byte ucZDADay;
        [FieldOffset(7)]
        public byte ucZDAMonth;
        /// <summary>
        /// The year takes bytes 8–9, the local zone bytes sit at 10 and 11, and the count starts at
        /// 12.
        /// </summary>
        [FieldOffset(8)]
        public ushort wZDAYear;
        [FieldOffset(10)]
        public byte ucZDALocalZoneHour;
        [FieldOffset(11)]
        public byte ucZDALocalZoneMinute;
        [FieldOffset(12)]
        public uint ulCount;
        /// <summary>
        /// The 14 reserved words fill bytes 16 to 72 exactly, with no trailing padding.
        /// </summary>
        [FieldOffset(16)]
        public fixed uint ulReserved[14];

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("ZDA: ");
            sb.AppendFormat("\tValid data: {0}\n", bValidData);
            sb.AppendFormat("\tHour / Minute / Second / Millisecond: {0} / {1} / {2} / {3}\n", ucZDAHour, ucZDAMinute, ucZDASecond, wZDASubSecond );
            sb.AppendFormat("\tDay / Month / Year: {0} / {1} / {2}\n", ucZDADay, ucZDAMonth, wZDAYear);
            sb.AppendFormat("\tLocal hour / minute: {0} / {1}\n", ucZDALocalZoneHour, ucZDALocalZoneMinute);
            sb.AppendFormat("\tCount: {0}\n", ulCount);

            return sb.ToString();
        }
    }
    /// <summary>
    /// Fixed at 112 bytes. Bytes 1 to 7 are skipped so that the four doubles sit at multiples of 8.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 112)]
    public unsafe struct LadybugNMEAGPVTG
    {
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.I1)]
        public bool bValidData;
        [FieldOffset(8)]
        public double dVTGTrackMadeGood;
        [FieldOffset(16)]
        public double dVTGMagneticTrackMadeGood;
        [FieldOffset(24)]
        public double dVTGGroundSpeedKnots;
        [FieldOffset(32)]
        public double dVTGGroundSpeedKilometersPerHour;
        [FieldOffset(40)]
        public uint ulCount;
        /// <summary>
        /// The 16 reserved words reach byte 108, and the remaining 4 bytes up to Size are padding.
        /// </summary>
        [FieldOffset(44)]
        public fixed uint ulReserved[16];

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("VTG:\n");
            sb.AppendFormat("\tValid data: {0}\n", bValidData);
            sb.AppendFormat("\tTrack: {0}\n", dVTGTrackMadeGood);
            sb.AppendFormat("\tMagnetic track: {0}\n", dVTGMagneticTrackMadeGood);
            sb.AppendFormat("\tGround speed (knots): {0}\n", dVTGGroundSpeedKnots);
            sb.AppendFormat("\tGround speed (km/h): {0}\n", dVTGGroundSpeedKilometersPerHour);
            sb.AppendFormat("\tCount: {0}\n", ulCount);

            return sb.ToString();
        }
    }
    /// <summary>
    /// Fixed at 96 bytes. The time fields follow the coordinates at 24, byte 27 is skipped, and the
    /// sub-second ushort sits at 28.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 96)]
    public unsafe struct LadybugNMEAGPGLL
    {
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.I1)]
        public bool bValidData;
        [FieldOffset(8)]
        public double dGLLLatitude;
        [FieldOffset(16)]
        public double dGLLLongitude;
        [FieldOffset(24)]
        public byte ucGLLHour;
        [FieldOffset(25)]
        public byte ucGLLMinute;
        [FieldOffset(26)]
        public byte ucGLLSecond;
        [FieldOffset(28)]
        public ushort wGLLSubSecond;
        /// <summary>
        /// A one-byte status, which ToString below prints as its numeric value.
        /// </summary>
        [FieldOffset(30)]
        public byte ucGLLDataValid;
        [FieldOffset(32)]
        public uint ulCount;
        /// <summary>
        /// Reserved words end at 92, leaving 4 padding bytes before Size.
        /// </summary>
        [FieldOffset(36)]
        public fixed uint ulReserved[14];

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("GLL:\n");
            sb.AppendFormat("\tValid data: {0}\n", bValidData);
            sb.AppendFormat("\tLatitude / Longitude: {0} / {1}\n", dGLLLatitude, dGLLLongitude);
            sb.AppendFormat("\tHour / Minute / Second / Millisecond: {0} / {1} / {2} / {3}\n", ucGLLHour, ucGLLMinute, ucGLLSecond, wGLLSubSecond );
            sb.AppendFormat("\tData valid: {0}\n", ucGLLDataValid);
            sb.AppendFormat("\tCount: {0}\n", ulCount);

            return sb.ToString();
        }
    }
    /// <summary>
    /// Fixed at 88 bytes. The 16 reserved words end at 84, leaving 4 padding bytes.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 88)]
    public unsafe struct LadybugNMEAGPHDT
    {
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.I1)]
        public bool bValidData;
        [FieldOffset(8)]
        public double heading;
        [FieldOffset(16)]
        public uint ulCount;
        [FieldOffset(20)]
        public fixed uint ulReserved[16];

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("HDT:\n");
            sb.AppendFormat("\tValid data: {0}\n", bValidData);
            sb.AppendFormat("\tHeading: {0}\n", heading);
            sb.AppendFormat("\tCount: {0}\n", ulCount);

            return sb.ToString();
        }
    }
    /// <summary>
    /// Fixed at 104 bytes. The 16 reserved words end at 100, leaving 4 padding bytes.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 104)]
    public unsafe struct LadybugNMEAPRDID
    {
        [FieldOffset(0)]
        [MarshalAs(UnmanagedType.I1)]
        public bool bValidData;
        [FieldOffset(8)]
        public double pitch;
        [FieldOffset(16)]
        public double roll;
        [FieldOffset(24)]
        public double heading;
        [FieldOffset(32)]
        public uint ulCount;
        [FieldOffset(36)]
        public fixed uint ulReserved[16];

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("PRDID:\n");
            sb.AppendFormat("\tValid data: {0}\n", bValidData);
            sb.AppendFormat("\tPitch: {0}\n", pitch);
            sb.AppendFormat("\tRoll: {0}\n", roll);
            sb.AppendFormat("\tHeading: {0}\n", heading);
            sb.AppendFormat("\tCount: {0}\n", ulCount);

            return sb.ToString();
        }
    }

    /// <summary>
    /// For the sentence types defined here, each offset equals the previous offset plus the
    /// previous struct's Size (848, 920, 1032, 1128, 1216, 1320). The 256 reserved words take bytes
    /// 1320 to 2344, so a size change in any member must be matched here.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 2344)]
    public unsafe struct LadybugNMEAGPSData
    {
        [FieldOffset(0)]
        public LadybugNMEAGPGGA dataGPGGA;
        [FieldOffset(120)]
        public LadybugNMEAGPGSA dataGPGSA;
        [FieldOffset(296)]
        public LadybugNMEAGPGSV dataGPGSV;
        [FieldOffset(728)]
        public LadybugNMEAGPRMC dataGPRMC;
        [FieldOffset(848)]
        public LadybugNMEAGPZDA dataGPZDA;
        [FieldOffset(920)]
        public LadybugNMEAGPVTG dataGPVTG;
        [FieldOffset(1032)]
        public LadybugNMEAGPGLL dataGPGLL;
        [FieldOffset(1128)]
        public LadybugNMEAGPHDT dataGPHDT;
        [FieldOffset(1216)]
        public LadybugNMEAPRDID dataPRDID;
        [FieldOffset(1320)]
        public fixed uint ulReserved[256];

        /// <summary>
        /// Append boxes each member and calls its ToString override in field order. Nothing is
        /// added between parts, so the line breaks come only from the members' own text.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(dataGPGGA);
            sb.Append(dataGPGSA);
            sb.Append(dataGPGSV);
            sb.Append(dataGPRMC);
            sb.Append(dataGPZDA);
            sb.Append(dataGPVTG);
            sb.Append(dataGPGLL);
            sb.Append(dataGPHDT);
            sb.Append(dataPRDID);

            return sb.ToString();
        }
    }
    #endregion
}
