using WorkFlow.Interfaces;

namespace WorkFlow.Operators.Interfaces
{
    /// <summary>
    /// An operator that needs the camera layout of the recording
    /// (Set&lt;CameraServerConfiguration&gt;).
    /// </summary>
    public interface IHasCameraServerConfiguration : IOperatorModifiable
    {
    }
}
