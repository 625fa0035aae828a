/*
 * Defines string constants that name camera kinds and sensor kinds, so every place that compares
 * or stores such a name uses the same spelling. Each value is a const, so it is compiled into
 * every assembly that uses it, and changing a string means rebuilding those assemblies.
 */
using System;
using ProtoBuf;

namespace Core.Utils.Types
{
    /// <summary>
    /// The names are shown exactly as stored, and some contain spaces or mixed case, such as
    /// "Single Axis" and "uEye".
    /// </summary>
    public class CameraTypes
    {
        public const string AXIS = "Axis";
        public const string SINGLE_AXIS = "Single Axis";
        public const string VALVOBEX = "Valvobex";
        public const string IQEYE = "IQeye";
        public const string MOBOTIX = "Mobotix";
        public const string SONY = "Sony";
        public const string UEYE = "uEye";
        public const string LADYBUG = "LadyBug";
        public const string PROCESSED_LADYBUG = "ProcessedLadyBug";
        public const string PROSILICA = "Prosilica";
        public const string ARECONT = "Arecont";
        public const string WEBCAM = "WebCam";
        public const string SENSORAY = "Sensoray";
        public const string XENICS = "Xenics";
        public const string VIRTUALCAM = "VirtualCam";
        public const string TESTCAM = "Test camera";
        public const string SAMSUNG_PTZ = "SamsungPTZ";
        public const string RTSP = "RTSP";
        public const string NULLIMAGE = "Null image";
    }

    /// <summary>
    /// Sensor kinds are kept apart from camera kinds; note the mixed-case spelling "Gps".
    /// </summary>
    public class SensorTypes
    {
        public const string GPS = "Gps";
        public const string PULSE = "Pulse";
    }

}
