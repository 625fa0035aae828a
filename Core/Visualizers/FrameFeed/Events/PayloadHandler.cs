/*
 * Delegate type for IFormat.NewPayload, carrying the sender and a NewPayLoadEventArgs.
 */
using System.Linq.Expressions;

namespace Core.Visualizers.FrameFeed.Events
{
    public delegate void PayloadHandler(object sender, NewPayLoadEventArgs args);

}
