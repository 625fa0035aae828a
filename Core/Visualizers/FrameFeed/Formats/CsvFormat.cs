using System.Globalization;
using System.Linq;
using Core.Layers.Interfaces;
using Core.Utils.Types;
using Core.Visualizers.FrameFeed.Events;

namespace Core.Visualizers.FrameFeed.Formats
{
    /// <summary>
    /// One comma separated line per GPS fix of a frame: GPS, time (ISO 8601), latitude,
    /// longitude, altitude and heading, with a point as decimal sign; and one line
    /// PLAYDIRECTION,&lt;direction&gt; per play direction change.
    /// </summary>
    public class CsvFormat : IFormat
    {
        public string Name
        {
            get { return "CSV"; }
        }

        public string Description
        {
            get { return "Comma separated position lines and play direction lines."; }
        }

        public event PayloadHandler NewPayload;

        public void Transform(NewFrameEventArgs newFrame)
        {
            var lines = newFrame.Frame.OfType<SerializebleGPSInfo>()
                .Select(g => string.Format(CultureInfo.InvariantCulture, "GPS,{0:o},{1},{2},{3},{4}",
                    g.time, g.lattitude, g.longtitude, g.altitude, g.heading))
                .ToList();
            if (lines.Count > 0)
            {
                Publish(new TextPayload(lines));
            }
        }

        public void Transform(IPlayDirection direction)
        {
            Publish(new TextPayload(new[] { "PLAYDIRECTION," + direction }));
        }

        private void Publish(IPayload payload)
        {
            if (NewPayload != null)
            {
                NewPayload(this, new NewPayLoadEventArgs(payload));
            }
        }
    }
}
