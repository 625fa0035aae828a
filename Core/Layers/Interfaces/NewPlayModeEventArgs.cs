/*
 * Event payload announcing a new play mode; Mode is fixed at construction.
 */
using System;
using Core.Utils.Types;

namespace Core.Layers.Interfaces
{
    public class NewPlayModeEventArgs : EventArgs
    {
        public PlayMode Mode { get; private set; }
        public NewPlayModeEventArgs(PlayMode m)
        {
            Mode = m;
        }
    }
}
