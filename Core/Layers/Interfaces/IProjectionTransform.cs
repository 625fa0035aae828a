namespace Core.Layers.Interfaces
{
    /// <summary>
    /// A feature transform that moves features from one projection to another.
    /// </summary>
    public interface IProjectionTransform : IFeatureTransform
    {
    }
}
