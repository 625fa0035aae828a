namespace Telviren.MachineLearning.BasicTypes
{
    /// <summary>
    /// A feature of the first image matched to one of the second, with their descriptor distance.
    /// </summary>
    public interface IFeatureMatch
    {
        IFeature Source { get; }
        IFeature Match { get; }
        double Distance { get; }
    }
}
