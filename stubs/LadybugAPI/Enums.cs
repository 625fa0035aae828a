// Stand-in for the Ladybug SDK: the enums the code names, with the members it names.
namespace Core.Utils.LadyBug
{
    /// <summary>
    /// Smear correction algorithm; None is the default so that XML round trips of a cleared value work.
    /// </summary>
    public enum LadybugSmearCorrectionType
    {
        LadybugSmearCorrectionType_None = 0,
        LadybugSmearCorrectionType_DynamicConstantTransform = 1
    }

    /// <summary>
    /// Tone mapping mode; None is the default so that XML round trips of a cleared value work.
    /// </summary>
    public enum LadybugToneMappingMode
    {
        LadybugToneMappingMode_None = 0
    }

    /// <summary>
    /// Colour order of a stippled (Bayer) image.
    /// </summary>
    public enum LadybugStippledFormat
    {
        LadybugStippledFormatRRGGBB = 0
    }

    /// <summary>
    /// Camera model, told apart by image size (columns * rows).
    /// </summary>
    public enum LadybugVersion
    {
        Ladybug_unknown = 0
    }

    /// <summary>
    /// Output images of the SDK's renderer, one bit each, as ConfigureOutputImages takes them.
    /// </summary>
    public enum LadybugOutputImage
    {
        LadybugOutputImageRaw0 = 0x1,
        LadybugOutputImageRaw1 = 0x2,
        LadybugOutputImageRaw2 = 0x4,
        LadybugOutputImageRaw3 = 0x8,
        LadybugOutputImageRaw4 = 0x10,
        LadybugOutputImageRaw5 = 0x20
    }

    /// <summary>
    /// Pixel layout of texture buffers: 8 or 16 bits per channel.
    /// </summary>
    public enum LadybugPixelFormat
    {
        LadybugPixelFormat_BGRU = 0,
        LadybugPixelFormat_BGRU16 = 1
    }

    /// <summary>
    /// Camera interface (bus) type; the code names no value.
    /// </summary>
    public enum LadybugInterfaceType
    {
    }

    /// <summary>
    /// Camera property (shutter, gain, ...); the code names no value.
    /// </summary>
    public enum LadybugProperty
    {
    }
}
