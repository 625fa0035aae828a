namespace Core.Utils.Recognition
{
    /// <summary>
    /// Evidence Providers are classes that verify a hypothesis.
    /// </summary>
    public abstract class EvidenceProvider
    {
        /// <summary>
        /// The displayed Name of this EvidenceProvider.
        /// </summary>
        public string Name { get; set; }
    }
}
