using WorkFlow.Interfaces;

namespace WorkFlow.Operators.Interfaces
{
    /// <summary>
    /// The program side of a callback that operators signal with a packet.
    /// </summary>
    public interface IVoidCallback
    {
        void SetVoidCallbackResult(IPacket p);
    }
}
