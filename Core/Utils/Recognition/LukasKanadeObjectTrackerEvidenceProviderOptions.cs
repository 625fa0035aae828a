namespace Core.Utils.Recognition
{
    /// <summary>
    /// An options class that can be used to pass configuration options to the LukasKanadeObjectTracker.
    /// </summary>
    public class LukasKanadeObjectTrackerEvidenceProviderOptions : EvidenceProviderOptions
    {
    }
}
