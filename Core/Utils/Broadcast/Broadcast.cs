namespace Core.Utils.Broadcast
{
    /// <summary>
    /// The broadcast of the shown frames to an image service. The program starts no broadcast
    /// (the start-up broadcast settings are only kept), so there is nothing to stop.
    /// </summary>
    public class Broadcast
    {
        /// <summary>Ends the broadcast.</summary>
        public void Stop()
        {
        }
    }
}
