/*
 * Event data for DataReady, carrying the provider whose data changed so handlers can read it.
 */
using Core.Visualizers.MasterMind.Interfaces;
using System;

namespace Core.Visualizers.MasterMind.Events
{
    public class DataReadyEventArgs : EventArgs
    {
        public IDataProvider Provider { get; private set; }

        public DataReadyEventArgs(IDataProvider prov)
        {
            Provider = prov;
        }
    }
}
