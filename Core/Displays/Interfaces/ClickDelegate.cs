/*
 * Declares a callback signature that passes the calling IPlayerControl and a ClickInfo.
 */
using Core.Utils.Types;

namespace Core.Displays.Interfaces {
    public delegate void ClickDelegate(IPlayerControl caller, ClickInfo i);
}
