/*
 * Event payload carrying the objects of a newly shown frame, wrapped read-only so handlers cannot
 * add or remove entries.
 */
using System;
using System.Collections.ObjectModel;
using Core.Utils.Types;

namespace Core.Layers.Interfaces
{
    public class NewFrameEventArgs : EventArgs
    {
        public ReadOnlyCollection<TelvirenObject> Frame { get; private set; }
        public NewFrameEventArgs(ReadOnlyCollection<TelvirenObject> frame)
        {
            Frame = frame;
        }
    }
}
