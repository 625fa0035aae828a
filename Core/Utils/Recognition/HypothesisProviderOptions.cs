namespace Core.Utils.Recognition
{
    /// <summary>
    /// An options class that can be used to pass configuration options to a HypothesisProvider.
    /// </summary>
    public abstract class HypothesisProviderOptions
    {
    }
}
