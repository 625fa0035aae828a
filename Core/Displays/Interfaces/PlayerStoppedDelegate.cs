/*
 * Declares a callback signature that passes the stopping IPlayerControl and a Frame.
 */
using Core.Utils.Types;

namespace Core.Displays.Interfaces {
    public delegate void PlayerStoppedDelegate(IPlayerControl caller, Frame f);
}
