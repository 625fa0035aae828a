namespace Core.Utils.Recognition
{
    /// <summary>
    /// An options class that can be used to pass configuration options to the LightPoleShapeEvidenceProvider.
    /// </summary>
    public class LightPoleShapeEvidenceProviderOptions : EvidenceProviderOptions
    {
    }
}
