namespace Core.Utils.Recognition
{
    /// <summary>
    /// A shape algorithm that generates LightPoleShapeEvidence.
    /// </summary>
    public class LightPoleShapeEvidenceProvider : EvidenceProvider
    {
        /// <summary>
        /// Name is not assigned here and stays null until set by the caller.
        /// </summary>
        public LightPoleShapeEvidenceProvider()
        {

        }
    }
}
