namespace WorkFlow.Interfaces
{
    /// <summary>
    /// Whether an operator holds what it needs to work.
    /// </summary>
    public enum MACHINE_STATE
    {
        MACHINE_TYPE_IDLE,
        MACHINE_TYPE_READY
    }

    /// <summary>
    /// Whether an operator waits to be scheduled; a DEACTIVE operator drops its packets.
    /// </summary>
    public enum SCHEDULE_STATE
    {
        SCHEDULE_TYPE_NONE,
        SCHEDULE_TYPE_READY,
        DEACTIVE
    }

    public delegate void SendPacketToMyselfDelegate(IPacket p);
}
