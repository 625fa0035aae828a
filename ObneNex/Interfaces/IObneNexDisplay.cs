using Core.Displays.Interfaces;

namespace ObneNex.Interfaces
{
    /// <summary>
    /// The display of the main window: the player control with its panorama view.
    /// </summary>
    public interface IObneNexDisplay : IPlayerControl
    {
    }
}
