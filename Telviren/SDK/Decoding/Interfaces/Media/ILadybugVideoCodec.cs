namespace Telviren.SDK.Decoding.Interfaces.Media
{
    /// <summary>
    /// The codec of a Ladybug panoramic video, whose frames are stippled (Bayer) images.
    /// </summary>
    public interface ILadybugVideoCodec : IVideoCodec
    {
        LadybugStippledFormat StippledFormat { get; }
    }
}
