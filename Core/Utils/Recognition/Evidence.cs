namespace Core.Utils.Recognition
{
    /// <summary>
    /// An evidence is a proof that in a test a hypothesis is true.
    /// </summary>
    public abstract class Evidence
    {
        /// <summary>
        /// The name of the EvidenceProvider that generated this Evidence.
        /// </summary>
        public string EvidenceProviderName { get; set; }

        /// <summary>
        /// The certainty of this Evidence that the Hypothesis is true.
        /// Should be between 0 and 1.
        /// </summary>
        public double Certainty { get; set; }
    }
}
