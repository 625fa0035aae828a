using System.Collections.Generic;

namespace Core.Utils.Recognition
{
    /// <summary>
    /// Hypothesis Providers are classes that evaluate a certain type of Hypothesis object.
    /// 
    /// HypothesisProviders are the 'Root' Elements for Hypothesis Evaluations.
    /// Typically each HypothesisProvider holds a set of instantiated EvidenceProviders which it is able to use for final
    /// hypothesis evaluation.
    /// Typical usage of these HypothesisProviders is to provide a single method to return a list of verified (true) hypothesis
    /// on any given input.
    ///
    /// Example:
    ///
    /// LightPoleLocationHypothesisProvider hypProvider;
    /// hypProvider.Options = ...
    /// 
    /// List&lt;Hypothesis&gt; hypotheses = hypProvider.Evaluate();
    /// </summary>
    public abstract class HypothesisProvider
    {
        /// <summary>
        /// Evaluates this provider's hypothesis and returns a list of verified (true) hypothesis.
        /// </summary>
        /// <returns></returns>
        public abstract List<Hypothesis> Evaluate();

        /// <summary>
        /// Option class that can be used to pass generic options to the hypothesis evaluation method.
        /// </summary>
        public HypothesisProviderOptions Options { get; set; }

        /// <summary>
        /// List of instatiated EvidenceProviders used for hypothesis evaluation.
        /// </summary>
        public List<EvidenceProvider> EvidenceProviders { get; set; }
    }
}
