// Stand-in for the Ladybug SDK: the records the code fills and reads. Plain data, no device.
using System.Runtime.InteropServices;

namespace Core.Utils.LadyBug
{
    /// <summary>
    /// Border rows and columns around an image.
    /// </summary>
    public struct LadybugImageBorder
    {
        public uint uiTopRows;
        public uint uiBottomRows;
        public uint uiLeftCols;
        public uint uiRightCols;
    }

    /// <summary>
    /// Camera timestamp counters.
    /// </summary>
    public struct LadybugTimestamp
    {
        public uint ulSeconds;
        public uint ulMicroSeconds;
        public uint ulCycleSeconds;
        public uint ulCycleCount;
        public uint ulCycleOffset;
    }

    /// <summary>
    /// Per-frame camera settings and GPS position; the two arrays hold one value per sensor (6).
    /// </summary>
    public struct LadybugImageInfo
    {
        public uint ulFingerprint;
        public uint ulVersion;
        public uint ulTimeSeconds;
        public uint ulTimeMicroSeconds;
        public uint ulSequenceId;
        public uint ulHRate;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public uint[] arulGainAdjust;
        public uint ulWhiteBalance;
        public uint ulBayerGain;
        public uint ulBayerMap;
        public uint ulBrightness;
        public uint ulGamma;
        public uint ulSerialNum;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
        public uint[] ulShutter;
        public double dGPSLatitude;
        public double dGPSLongitude;
        public double dGPSAltitude;
    }

    /// <summary>
    /// Three float components of a compass, accelerometer or gyroscope reading.
    /// </summary>
    public struct LadybugTriplet
    {
        public float x;
        public float y;
        public float z;
    }

    /// <summary>
    /// Sensor readings that come with a frame.
    /// </summary>
    public struct LadybugImageHeader
    {
        public uint uiTemperature;
        public uint uiHumidity;
        public uint uiAirPressure;
        public LadybugTriplet compass;
        public LadybugTriplet accelerometer;
        public LadybugTriplet gyroscope;
        [MarshalAs(UnmanagedType.I1)]
        public bool needSoftwareAdjustment;
    }

    /// <summary>
    /// One point of a camera's 3D map.
    /// </summary>
    public struct LadybugPoint3d
    {
        public float fX;
        public float fY;
        public float fZ;
    }

    /// <summary>
    /// A camera's 3D map: ppoints holds rows * columns points.
    /// </summary>
    public unsafe struct LadybugImage3d
    {
        public LadybugPoint3d* ppoints;
    }

    /// <summary>
    /// The GSV (satellites in view) record; its content is not read, only its native size (432)
    /// counts, because LadybugNMEAGPSData places the following records after it.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 432)]
    public struct LadybugNMEAGPGSV
    {
        /// <summary>
        /// Header line, as the other NMEA records print theirs.
        /// </summary>
        public override string ToString()
        {
            return "GSV:\n";
        }
    }

    /// <summary>
    /// Tone mapping settings.
    /// </summary>
    public struct LadybugToneMappingParams
    {
        public LadybugToneMappingMode toneMappingMode;
        public double dCompressionScale;
        public double dLocalAreaSize;
    }
}
