namespace WorkFlow.Interfaces
{
    /// <summary>
    /// Operator of a workflow: Init takes a packet, Work runs once it is ready and Result gives the
    /// packet to hand on.
    /// </summary>
    public interface IBaseOperator
    {
        string Id { get; set; }
        void Init(IPacket p);
        void Work();
        IPacket Result();
        void Reset();
        MACHINE_STATE MachineState();
        SCHEDULE_STATE ScheduleState();
    }
}
