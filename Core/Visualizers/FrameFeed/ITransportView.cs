/*
 * Transport sub-view; FrameFeedControl passes it the transport instance through SetTransport after
 * creating the view.
 */
using Core.Visualizers.FrameFeed.Transports;

namespace Core.Visualizers.FrameFeed
{
    public interface ITransportView
    {
        TransportProvider.Transports Transport { get; set; }
        void Parent(IServiceView view);
        void SetTransport(ITransport tp);
        void Commit();
    }
}
