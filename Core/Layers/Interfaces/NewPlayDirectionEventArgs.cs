/*
 * Event payload that turns a raw play direction integer into IPlayDirection.
 */
using System;
using Core.Utils.Types;

namespace Core.Layers.Interfaces
{
    public class NewPlayDirectionEventArgs : EventArgs
    {
        public IPlayDirection Direction { get; private set; }
        public NewPlayDirectionEventArgs(int playdirection)
        {
            // The int is cast directly, and this constructor does no validation.
            Direction = (IPlayDirection)playdirection;
        }
    }
}
