/*
 * Event data carrying the file of a newly written GeoTIFF. RoadLineDetector passes its full name
 * to the detector.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace Core.Visualizers.OrthoProjection.events
{
    public class NewGeotiffUrlEventArgs : EventArgs
    {
        public NewGeotiffUrlEventArgs(FileInfo fi)
        {
            Url = fi;
        }
        
        public FileInfo Url { get; private set; }
    }
}
