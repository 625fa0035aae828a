/*
 * A received message, readable as ASCII text or as raw bytes.
 */
namespace Core.Visualizers.FrameFeed
{
    public interface IMessage
    {
        string AsciiPayload();
        byte[] BytesPayload();
    }
}
