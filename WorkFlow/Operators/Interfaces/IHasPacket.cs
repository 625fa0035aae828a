using WorkFlow.Interfaces;

namespace WorkFlow.Operators.Interfaces
{
    /// <summary>
    /// An operator that keeps a packet for the program to read; the caller releases the packet it
    /// gets.
    /// </summary>
    public interface IHasPacket
    {
        IPacket Packet();
    }
}
