using Core.Visualizers.FrameFeed.Feeds;
using Core.Visualizers.FrameFeed.Formats;

namespace Core.Visualizers.FrameFeed.Controls
{
    /// <summary>
    /// Builds the panel of one created feed from the options selected in the context: a line
    /// naming the feed, one naming the format, and the settings of the transport.
    /// </summary>
    public static class ServiceViewBuilder
    {
        public static IServiceView Create(IServiceSelectionContext context)
        {
            var view = new ServiceView();
            view.SetFeedControl(new DescriptionView("Feed: " + FeedProvider.Available()[context.SelectedFeed].Name));
            view.SetFormatControl(new DescriptionView("Format: " + FormatProvider.Available()[context.SelectedFormat].Name));
            view.SetTransportControl(new TransportView { Transport = context.SelectedTransport });
            return view;
        }
    }
}
