/*
 * View for one created service: holds feed, transport and format sub-views, a status line and the
 * feed; FrameFeedControl casts it to Control.
 */
using System.Linq.Expressions;

namespace Core.Visualizers.FrameFeed
{
    public interface IServiceView
    {
        void SetFeedControl(IFeedView view);
        void SetTransportControl(ITransportView view);
        void SetFormatControl(IFormatView view);
        void SetStatus(string status);
        void SetFeed(IFeed feed);

        IFeedView FeedView { get; }
        ITransportView TransportView { get; }
        IFormatView FormatView { get; }
    }
}
