/*
 * Declares a callback signature that passes the IPlayerControl reporting that it has started.
 */
namespace Core.Displays.Interfaces {
    public delegate void PlayerStartedDelegate(IPlayerControl caller);
}
