namespace Core.Utils.Recognition
{
    /// <summary>
    /// Verifies a hypothesis when a shape algorithm detects a coherent shape (the basic shape of a light pole).
    /// </summary>
    public class LightPoleShapeEvidence : Evidence
    {
        /// <summary>
        /// Creates new LightPole Shape Evidence.
        /// </summary>
        public LightPoleShapeEvidence()
        {
            // Set in the constructor so every instance records its provider's name without the
            // caller supplying it.
            EvidenceProviderName = "Lightpole Shape Evidence Provider";
        }
    }
}
