/*
 * Event data carrying the new line-of-sight settings, as read by DataModel.OnSettingsChanged.
 */
using Core.Visualizers.MasterMind.Interfaces;
using System;

namespace Core.Visualizers.MasterMind.Events
{
    public class SettingsChangedEventArgs : EventArgs
    {
        public ILosSettings Settings { get; private set; }

        public SettingsChangedEventArgs(ILosSettings settings)
        {
            Settings = settings;
        }
    }

}
