namespace Core.Layers.Interfaces
{
    /// <summary>
    /// A provider layer whose features can be edited and committed to its provider.
    /// </summary>
    public interface IEditProviderLayer : IProviderLayer, IEditLayer
    {
    }
}
