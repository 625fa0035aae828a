using System;
using System.Drawing;

namespace Core
{
    /// <summary>
    /// Colours that tell how far a point lies from the camera, as the cursors on the map and in
    /// the panorama show it: green close by, through yellow, to red from MAX_DISTANCE metres on.
    /// </summary>
    public static class ColorMap
    {
        /// <summary>
        /// Distance in metres from which the colour stays red.
        /// </summary>
        public const double MAX_DISTANCE = 15.0;

        /// <summary>
        /// The colour of a distance in metres; a negative or NaN distance counts as 0.
        /// </summary>
        public static Color GetColorForDistance(double distance)
        {
            double t = double.IsNaN(distance) ? 0 : Math.Max(0, Math.Min(1, distance / MAX_DISTANCE));
            // The first half raises red from 0 to 255 with full green, the second half lowers
            // green to 0 with full red.
            int red = t < 0.5 ? (int)(255 * t * 2) : 255;
            int green = t < 0.5 ? 255 : (int)(255 * (1 - t) * 2);
            return Color.FromArgb(255, red, green, 0);
        }
    }
}
