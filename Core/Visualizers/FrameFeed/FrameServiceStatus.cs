/*
 * Health states of a frame service; UDPService always reports OKE.
 */
namespace Core.Visualizers.FrameFeed
{
    public enum FrameServiceStatus
    {
        OKE = 0,
        FAILED = 1,
        UNKNOWN = 2
    }
}
