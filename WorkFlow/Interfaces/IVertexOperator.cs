namespace WorkFlow.Interfaces
{
    /// <summary>
    /// A vertex that holds an operator and feeds it the packets it receives.
    /// </summary>
    public interface IVertexOperator
    {
        void Init(IPacket packet);
        IBaseOperator getBaseOperator();
    }
}
