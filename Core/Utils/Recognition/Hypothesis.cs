using System.Collections.Generic;

namespace Core.Utils.Recognition
{
    /// <summary>
    /// A hypothesis to verify/falsify.
    /// Evidence Providers will collect evidences to verify/falsify a hypothesis and determine its truth.
    /// 
    /// The certainty and status properties are determined by the HypothesisProvider subclass implementation.
    /// </summary>
    public abstract class Hypothesis
    {
        /// <summary>
        /// The displayed name of this Hypothesis.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// A more detailed description of this Hypothesis.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The method used for calculating the overall certainty as well as its status is determined by
        /// the HypothesisProvider subclass.
        /// </summary>
        public List<Evidence> Evidences { get; set; }

        /// <summary>
        /// Used to indicate the certainty of this hypothesis being true.
        /// 
        /// Should be between 0.0 to 1.0.
        /// </summary>
        public double Certainty { get; set; }

        /// <summary>
        /// Used to describe the status (e.g. verified, falsified, indetermined) of this hypothesis.
        /// </summary>
        public HypothesisStatus Status { get; set; }
    }

    /// <summary>
    /// Possible HypothesisStatus
    /// </summary>
    public enum HypothesisStatus
    {
        /// <summary>
        /// Falsified is the first member, so it is the default value of Status until a provider
        /// assigns one.
        /// </summary>
        Falsified,
        Verified,
        /// <summary>
        /// Callers should treat this as the state when evidence neither confirms nor refutes the
        /// hypothesis.
        /// </summary>
        Indetermined
    }
}
