/*
 * Mirrors a Ladybug camera image and its metadata in classes that both .NET binary serialization
 * and protobuf-net can write. SerializableLadybugImage is the root: it holds a timestamp, image
 * info, an image border and an image header, and the header in turn holds three x/y/z triplets.
 * Each nested class has a public parameterless constructor and only carries values.
 */
using System;
using ProtoBuf;

namespace Core.Utils.Types
{
    /// <summary>
    /// Members 1 to 17 are protobuf keys; pData holds the image bytes, and the nested objects stay
    /// null until they are assigned.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class SerializableLadybugImage : TelvirenObject
    {
        [ProtoMember(1)]
        public uint uiCols { get; set; }

        [ProtoMember(2)]
        public uint uiRows { get; set; }

        [ProtoMember(3)]
        public LadybugDataFormat dataFormat { get; set; }

        [ProtoMember(4)]
        public LadybugResolution resolution { get; set; }

        [ProtoMember(5)]
        public SerializebleLadybugTimestamp timeStamp { get; set; }

        [ProtoMember(6)]
        public SerializableLadybugImageInfo imageInfo { get; set; }

        [ProtoMember(7)]
        public byte[] pData { get; set; }

        [ProtoMember(8)]
        public bool bStippled { get; set; }

        [ProtoMember(9)]
        public uint uiDataSizeBytes { get; set; }

        [ProtoMember(10)]
        public uint uiSeqNum { get; set; }

        [ProtoMember(11)]
        public uint uiBufferIndex { get; set; }

        [ProtoMember(12)]
        public int[] ulReserved { get; set; }

        /// <summary>
        /// From here on the members are public fields instead of properties; protobuf-net
        /// serializes both in the same way.
        /// </summary>
        [ProtoMember(13)]
        public uint uiFullCols;

        [ProtoMember(14)]
        public uint uiFullRows;

        [ProtoMember(15)]
        public SerializableLadybugImageBorder ImageBorder;

        [ProtoMember(16)]
        public SerializableLadybugImageHeader ImageHeader;

        [ProtoMember(17)]
        public int stippledFormat;

        /// <summary>
        /// Marked both NonSerialized and ProtoIgnore, so it is left out of both serializers and is
        /// null after any deserialization.
        /// </summary>
        [NonSerialized, ProtoIgnore]
        public string ConfigurationFilePath = null;
        

        #region[--Constructor --]

        public SerializableLadybugImage()
        {
            // -1 marks stippledFormat as not yet set; every other member starts at its type's
            // default.
            this.stippledFormat = -1;
        }

        #endregion
    }

    /// <summary>
    /// Splits the image time into separate seconds, microseconds and cycle counters, each an
    /// unsigned 32-bit value.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class SerializebleLadybugTimestamp
    {
        [ProtoMember(1)]
        public uint ulSeconds;

        [ProtoMember(2)]
        public uint ulMicroSeconds;

        [ProtoMember(3)]
        public uint ulCycleSeconds;

        [ProtoMember(4)]
        public uint ulCycleCount;

        [ProtoMember(5)]
        public uint ulCycleOffset;

        #region[--Constructor--]
        public SerializebleLadybugTimestamp()
        { }
        #endregion
    }

    /// <summary>
    /// Counts the rows or columns on each of the four edges of the image.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class SerializableLadybugImageBorder
    {
        [ProtoMember(1)]
        public uint uiTopRows;

        [ProtoMember(2)]
        public uint uiBottomRows;

        [ProtoMember(3)]
        public uint uiLeftCols;

        [ProtoMember(4)]
        public uint uiRightCols;

        #region [--Constructor --]

        public SerializableLadybugImageBorder()
        { }
        #endregion
    }

    /// <summary>
    /// One three-axis float reading, used by the header for its compass, accelerometer and
    /// gyroscope values.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class SerializableLadybugTriplet
    {
        [ProtoMember(1)]
        public float x;

        [ProtoMember(2)]
        public float y;

        [ProtoMember(3)]
        public float z;

        #region [--Constructor --]

        public SerializableLadybugTriplet()
        { }
        #endregion
    }

    /// <summary>
    /// Holds environment readings and three triplet readings; each triplet is null until it is
    /// assigned.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class SerializableLadybugImageHeader
    {
        [ProtoMember(1)]
        public uint uiTemperature;

        [ProtoMember(2)]
        public uint uiHumidity;

        [ProtoMember(3)]
        public uint uiAirPressure;

        [ProtoMember(4)]
        public SerializableLadybugTriplet compass;

        [ProtoMember(5)]
        public SerializableLadybugTriplet accelerometer;

        [ProtoMember(6)]
        public SerializableLadybugTriplet gyroscope;

        [ProtoMember(7)]
        public bool needSoftwareAdjustment;

        #region [-- Constructor --]

        public SerializableLadybugImageHeader()
        { }
        #endregion
    }

    /// <summary>
    /// arulGainAdjust and ulShutter are int arrays that start out null, and the GPS fields are
    /// doubles that start at 0.
    /// </summary>
    [Serializable]
    [ProtoContract]
    public class SerializableLadybugImageInfo
    {
        [ProtoMember(1)]
        public uint ulFingerprint;

        [ProtoMember(2)]
        public uint ulVersion;

        [ProtoMember(3)]
        public uint ulTimeSeconds;

        [ProtoMember(4)]
        public uint ulTimeMicroSeconds;

        [ProtoMember(5)]
        public uint ulSequenceId;

        [ProtoMember(6)]
        public uint ulHRate;

        [ProtoMember(7)]
        public int[] arulGainAdjust;

        [ProtoMember(8)]
        public uint ulWhiteBalance;

        [ProtoMember(9)]
        public uint ulBayerGain;

        [ProtoMember(10)]
        public uint ulBayerMap;

        [ProtoMember(11)]
        public uint ulBrightness;

        [ProtoMember(12)]
        public uint ulGamma;

        [ProtoMember(13)]
        public uint ulSerialNum;

        [ProtoMember(14)]
        public int[] ulShutter;

        [ProtoMember(15)]
        public double dGPSLatitude;

        [ProtoMember(16)]
        public double dGPSLongitude;

        [ProtoMember(17)]
        public double dGPSAltitude;

        #region [--Constructor --]
        public SerializableLadybugImageInfo()
        { }
        #endregion
    }
}
