namespace Core.Models.Interfaces
{
    /// <summary>
    /// A projected video tile of a camera configuration (Core.Models.Types.CameraWindow). No
    /// caller reaches a window through this interface for more than its identity.
    /// </summary>
    public interface ICameraWindow
    {
    }
}
