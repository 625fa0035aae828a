using System;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// Raised when a module button of the modules tool strip is switched; a handler that sets
    /// Cancel makes the button end unchecked.
    /// </summary>
    public class ModuleActiveChangedEventArgs : EventArgs
    {
        public ModuleActiveChangedEventArgs(bool active)
        {
            Active = active;
        }

        /// <summary>Whether the module is switched on.</summary>
        public bool Active { get; private set; }

        /// <summary>Set by a handler that refuses the switch.</summary>
        public bool Cancel { get; set; }
    }
}
