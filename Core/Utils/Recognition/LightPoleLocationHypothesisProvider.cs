using System.Collections.Generic;
using Emgu.CV;
using Emgu.CV.CvEnum;
using Emgu.CV.Structure;

namespace Core.Utils.Recognition
{
    /// <summary>
    /// Provides a single method (Evaluate) to return a list of verified (true) hypothesis on any given input.
    /// 
    /// The input is given by an options class that holds an image.
    /// </summary>
    public class LightPoleLocationHypothesisProvider : HypothesisProvider
    {
        /// <summary>
        /// Kept as fields as well as in EvidenceProviders so Evaluate can reach each provider by
        /// type without searching the list.
        /// </summary>
        LukasKanadeObjectTrackerEvidenceProvider _lkProvider;
        LightPoleShapeEvidenceProvider _seProvider;
        /// <summary>
        /// Creates new LightPoleLocationHypothesisProvider with specified EvidenceProviders.
        /// </summary>
        public LightPoleLocationHypothesisProvider()
        {
            // instantiating the required evidence providers for this hypothesis provider.
            EvidenceProviders = new List<EvidenceProvider>();

            // Both providers are created here with no options; each one's Name stays null unless
            // set later.
            this._lkProvider = new LukasKanadeObjectTrackerEvidenceProvider();
            this._seProvider = new LightPoleShapeEvidenceProvider();

            // List order is tracker first, then shape, for anyone iterating EvidenceProviders.
            EvidenceProviders.Add(_lkProvider);
            EvidenceProviders.Add(_seProvider);
        }

        /// <summary>
        /// Evaluate this hypothesis provider on a previously set options object.
        /// </summary>
        /// <returns></returns>
        public override List<Hypothesis> Evaluate()
        {
            // A new list is built on every call, so callers may modify the returned list freely.
            List<Hypothesis> location_hypotheses = new List<Hypothesis>();
            
            // As written the result is always empty, whatever Options holds.
            return location_hypotheses;
        }
    }
}
