using Emgu.CV;

namespace Core.Utils.Recognition
{
    /// <summary>
    /// Verifies hypothesis if it was able to track an object of interest (hypothesis region) using the LukasKanade algorithm.
    /// </summary>
    public class LukasKanadeObjectTrackerEvidence : Evidence
    {
    }
}
