/*
 * Lets a service view ask its container to remove a service.
 */
namespace Core.Visualizers.FrameFeed
{
    public interface IFrameFeedContainer
    {
        void Remove(IFrameService service);
    }
}
