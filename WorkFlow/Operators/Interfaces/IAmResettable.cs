namespace WorkFlow.Operators.Interfaces
{
    /// <summary>
    /// An operator whose cached state is dropped when the camera configuration changes.
    /// </summary>
    public interface IAmResettable
    {
        void Reset();
    }
}
