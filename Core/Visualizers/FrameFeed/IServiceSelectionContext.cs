using Core.Layers.Interfaces;
using Core.Visualizers.FrameFeed.Formats;
using Core.Visualizers.FrameFeed.Transports;
using System.Linq.Expressions;

namespace Core.Visualizers.FrameFeed
{
    /// <summary>
    /// In this interface all selected options will be returned
    /// </summary>
    public interface IServiceSelectionContext
    {


        /// <summary>
        /// Enum keys into the provider dictionaries, not the display names shown in the combo
        /// boxes.
        /// </summary>
        FormatProvider.Formats SelectedFormat { get; }
        FeedType SelectedFeed { get; }
        TransportProvider.Transports SelectedTransport { get; }
        IMediator Mediator { get; }
    }
}
