using Core.Utils.Types;
using OpenTK;

namespace Core.Views.Interfaces
{
    /// <summary>
    /// Raised when the view direction or zoom of a view changes.
    /// </summary>
    public delegate void ViewChangedDelegate();

    /// <summary>
    /// Raised when the field of view of a view changes.
    /// </summary>
    public delegate void FieldOfViewChangedDelegate();

    /// <summary>
    /// Can be turned to look at a yaw and pitch, in degrees.
    /// </summary>
    public interface ICanSetViewDirection
    {
        void SetViewDirection(double yaw, double pitch);
    }

    /// <summary>
    /// Reports the direction it looks at, in degrees.
    /// </summary>
    public interface IHaveViewDirection
    {
        event ViewChangedDelegate ViewChangedEvent;

        double GetViewDirection();
    }

    /// <summary>
    /// Reports its horizontal field of view, in degrees.
    /// </summary>
    public interface IHaveFieldOfView
    {
        event FieldOfViewChangedDelegate FieldOfViewChangedEvent;

        double GetFieldOfView();
    }

    /// <summary>
    /// Maps a point on the screen to the yaw and pitch it shows, in degrees; null when it can't.
    /// </summary>
    public interface ICanProvideYawPitch
    {
        Pair<double, double> GetYawPitchFromScreenXY(int x, int y);
    }

    /// <summary>
    /// Takes a correction of the camera orientation, as angles in degrees or as a pose.
    /// </summary>
    public interface ICanCorrectForYawPitchRoll
    {
        void CorrectYawPitchRoll(double yaw, double pitch, double roll);

        void CorrectYawPitchRoll(Quaterniond pose);
    }

    /// <summary>
    /// Zooms by a mouse wheel delta or by a fixed step.
    /// </summary>
    public interface ICanZoom
    {
        void Zoom(int delta);

        void ZoomIn();

        void ZoomOut();
    }

    /// <summary>
    /// Follows a mouse drag, in pixels.
    /// </summary>
    public interface ICanDrag
    {
        void Drag(int deltaX, int deltaY);
    }
}
