namespace WorkFlow.Interfaces
{
    /// <summary>
    /// An operator that can send a packet back into its own vertex.
    /// </summary>
    public interface IHaveReInit
    {
        event SendPacketToMyselfDelegate SendPacketToMyselfEvent;
    }
}
