namespace Telviren.SDK.Data.Types
{
    /// <summary>
    /// A raw Ladybug frame (the six stippled camera images in one buffer).
    /// </summary>
    public class SerializableLadybugImage
    {
        public uint uiCols { get; set; }
        public uint uiRows { get; set; }
        public LadybugDataFormat dataFormat { get; set; }
        public LadybugResolution resolution { get; set; }
        public SerializableLadybugImageInfo imageInfo { get; set; }
        public byte[] pData { get; set; }
        public bool bStippled { get; set; }
        public uint uiDataSizeBytes { get; set; }
        public SerializableLadybugImageBorder ImageBorder { get; set; }
    }

    /// <summary>
    /// The camera's per-frame information block; the SDK's readers leave it unset.
    /// </summary>
    public class SerializableLadybugImageInfo
    {
    }

    /// <summary>
    /// The unused border around a frame; the SDK's readers leave it unset.
    /// </summary>
    public class SerializableLadybugImageBorder
    {
    }

    /// <summary>
    /// Layout of a Ladybug frame, numbered as Core.Utils.Types.LadybugDataFormat.
    /// </summary>
    public enum LadybugDataFormat
    {
    }

    /// <summary>
    /// Resolution of a Ladybug frame, numbered as Core.Utils.Types.LadybugResolution.
    /// </summary>
    public enum LadybugResolution
    {
    }
}
