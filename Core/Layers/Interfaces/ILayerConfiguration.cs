namespace Core.Layers.Interfaces
{
    /// <summary>
    /// The settings of a layer data provider; the layer manager offers its enum properties in the
    /// layer's context menu.
    /// </summary>
    public interface ILayerConfiguration
    {
    }
}
