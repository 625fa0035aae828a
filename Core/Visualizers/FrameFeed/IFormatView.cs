/*
 * Sub-view for a format, given its owning service view through Parent.
 */
namespace Core.Visualizers.FrameFeed
{
    public interface IFormatView
    {
        void Parent(IServiceView view);
    }
}
