using Emgu.CV;
using Emgu.CV.Structure;

namespace Core.Utils.Recognition
{
    /// <summary>
    /// Generates evidences when it was able to track an object of interest (e.g. hypothesis region) using the LucasKanade algorithm.
    /// </summary>
    public class LukasKanadeObjectTrackerEvidenceProvider : EvidenceProvider
    {
        /// <summary>
        /// Name is not assigned here and stays null until set by the caller.
        /// </summary>
        public LukasKanadeObjectTrackerEvidenceProvider()
        {

        }

    }
}
