/*
 * Format contract: each Transform overload takes a new frame or a play direction, and output is
 * exposed through the NewPayload event.
 */
using Core.Layers.Interfaces;
using Core.Utils.Types;
using Core.Visualizers.FrameFeed.Events;
using System.Linq.Expressions;

namespace Core.Visualizers.FrameFeed
{
    public interface IFormat
    {
        string Name { get; }
        string Description { get; }
        event PayloadHandler NewPayload;
        void Transform(NewFrameEventArgs newFrame);
        void Transform(IPlayDirection direction);
      

    }
}
