namespace Core.Models.Interfaces
{
    /// <summary>
    /// A set of camera windows with its playback settings
    /// (Core.Models.Types.CameraWindowConfiguration). No caller reaches a configuration through
    /// this interface for more than its identity.
    /// </summary>
    public interface ICameraWindowConfiguration
    {
    }
}
