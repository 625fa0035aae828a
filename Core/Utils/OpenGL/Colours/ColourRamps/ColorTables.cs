using System;
using System.Drawing;

namespace Core.Utils.OpenGL.Colours.ColourRamps
{
    /// <summary>
    /// One of the 27 pseudo-colour tables for thermal images: 256 RGB entries (768 bytes) that map
    /// a grey value to a colour. Tables 1 to 9 run through nine base ramps, 10 to 18 are the same
    /// ramps reversed and 19 to 27 repeat each ramp twice over the range for more contrast.
    /// </summary>
    public class ColorTables
    {
        private static readonly Color[][] Ramps =
        {
            new[] { Color.Black, Color.White },
            new[] { Color.Black, Color.FromArgb(80, 0, 140), Color.FromArgb(220, 40, 40), Color.Orange, Color.Yellow, Color.White },
            new[] { Color.Blue, Color.Cyan, Color.Lime, Color.Yellow, Color.Red },
            new[] { Color.Black, Color.Red, Color.Yellow, Color.White },
            new[] { Color.Cyan, Color.Magenta },
            new[] { Color.Navy, Color.Blue, Color.Cyan, Color.Yellow, Color.Red, Color.DarkRed },
            new[] { Color.Black, Color.Blue, Color.Cyan, Color.White },
            new[] { Color.Black, Color.Green, Color.White },
            new[] { Color.Black, Color.SaddleBrown, Color.Wheat, Color.White }
        };

        /// <summary>
        /// Builds table number <paramref name="table"/>, from 1 to 27.
        /// </summary>
        public ColorTables(int table)
        {
            if (table < 1 || table > 27)
                throw new ArgumentOutOfRangeException("table", table, "A colour table number runs from 1 to 27.");

            Color[] ramp = Ramps[(table - 1) % 9];
            int variant = (table - 1) / 9;
            Colours = new byte[256 * 3];
            for (int i = 0; i < 256; i++)
            {
                double t = i / 255.0;
                if (variant == 1)
                    t = 1 - t;
                else if (variant == 2)
                    t = (t * 2) % 1.0;

                Color c = Interpolate(ramp, t);
                Colours[i * 3] = c.R;
                Colours[i * 3 + 1] = c.G;
                Colours[i * 3 + 2] = c.B;
            }
        }

        /// <summary>
        /// The table as red, green and blue bytes, 256 entries one after another.
        /// </summary>
        public byte[] Colours { get; private set; }

        private static Color Interpolate(Color[] ramp, double t)
        {
            double position = t * (ramp.Length - 1);
            int index = System.Math.Min((int)position, ramp.Length - 2);
            double f = position - index;
            Color a = ramp[index], b = ramp[index + 1];
            return Color.FromArgb((int)(a.R + (b.R - a.R) * f), (int)(a.G + (b.G - a.G) * f), (int)(a.B + (b.B - a.B) * f));
        }
    }
}
