/*
 * Sub-view for a feed, attached to its owning service view through Parent.
 */
namespace Core.Visualizers.FrameFeed
{
    public interface IFeedView
    {
        void Parent(IServiceView view);
    }
}
