namespace WorkFlow.Interfaces
{
    /// <summary>
    /// Takes packets in and hands its operator's result on to the next vertices.
    /// </summary>
    public interface IOperationable
    {
        void Init(IPacket packet);
        void Notify();
    }
}
