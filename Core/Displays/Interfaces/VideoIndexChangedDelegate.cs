/*
 * Declares a callback signature that carries the new video index as an int.
 */
namespace Core.Displays.Interfaces {
    public delegate void VideoIndexChangedDelegate(int index);
}
