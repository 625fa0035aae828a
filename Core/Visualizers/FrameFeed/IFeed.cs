/*
 * Feed contract: Connect wires a mediator, format and transport, then Start runs it; FeedType
 * chooses FRAME or PLAYMODE behaviour.
 */
using Core.Layers.Interfaces;
using Core.Visualizers.FrameFeed.Transports;
using System.Linq.Expressions;

namespace Core.Visualizers.FrameFeed
{
    public interface IFeed
    {
        string Name { get; }
        string Description { get; }
        void Connect(IMediator me, IFormat f, ITransport t, FeedType type);
        void Start();
    }

    public enum FeedType
    {
        FRAME = 0,
        PLAYMODE = 1
    }
}
