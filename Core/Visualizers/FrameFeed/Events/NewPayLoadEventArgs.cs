using System;

namespace Core.Visualizers.FrameFeed.Events
{
    /// <summary>
    /// Carries the payload a format has just built from a frame or a play direction.
    /// </summary>
    public class NewPayLoadEventArgs : EventArgs
    {
        public IPayload Payload { get; private set; }

        public NewPayLoadEventArgs(IPayload payload)
        {
            Payload = payload;
        }
    }
}
