namespace Core.Utils.Recognition
{
    /// <summary>
    /// An options class that can be used to pass configuration options to a EvidenceProvider.
    /// </summary>
    public abstract class EvidenceProviderOptions
    {
    }
}
