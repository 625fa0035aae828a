using System.Linq;
using Core.Layers.Interfaces;
using Core.Utils.Types;
using Core.Visualizers.FrameFeed.Events;

namespace Core.Visualizers.FrameFeed.Formats
{
    /// <summary>
    /// Passes on the NMEA sentences recorded with a frame, one line per GPS fix, as a GPS
    /// receiver would send them. A frame without a sentence and a play direction give no payload.
    /// </summary>
    public class NmeaFormat : IFormat
    {
        public string Name
        {
            get { return "NMEA"; }
        }

        public string Description
        {
            get { return "The NMEA sentences of the GPS fixes of each frame."; }
        }

        public event PayloadHandler NewPayload;

        public void Transform(NewFrameEventArgs newFrame)
        {
            var sentences = newFrame.Frame.OfType<SerializebleGPSInfo>()
                .Where(g => !string.IsNullOrEmpty(g.NMEA))
                .Select(g => g.NMEA.Trim())
                .ToList();
            if (sentences.Count > 0 && NewPayload != null)
            {
                NewPayload(this, new NewPayLoadEventArgs(new TextPayload(sentences)));
            }
        }

        public void Transform(IPlayDirection direction)
        {
        }
    }
}
