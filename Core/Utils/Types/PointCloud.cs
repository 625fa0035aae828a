/*
 * Reads point clouds from text PLY files into ColorPoint lists and maps scalar values to colours.
 * ReadFromPly skips everything up to the end_header line and hands each later line to ParseLine.
 * Points without colour columns get a depth-based colour from FauxColourRGB. HeatMapColor is a
 * separate ramp from blue to red.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Core.Utils.Types
{
    public class PointCloud
    {
        public static List<ColorPoint> ReadFromPly(String fileName)
        {
            List<ColorPoint> list = new List<ColorPoint>();

            List<string> file = File.ReadAllLines(fileName).ToList();
            // Needs a line exactly equal to end_header; without one the result is an empty list.
            int indexEndHeader = file.FindIndex(l => l.Equals("end_header"));
            if (indexEndHeader > -1) {
                for (int i = indexEndHeader + 1; i < file.Count; i++)
                {
                    // Lines with fewer than three tokens produce a null ColorPoint, which is still
                    // added.
                    list.Add(ParseLine(file[i]));
                }
            }
            return list;
        }

        /// <summary>
        /// Returns a heat map color based on value
        /// </summary>
        /// <param name="value">value that determines result</param>
        /// <param name="min">minimum value</param>
        /// <param name="max">maximum value</param>

        public static int[] HeatMapColor(decimal value, decimal min, decimal max)
        {
            // Clamps value into [min, max]. Equal min and max make the decimal division throw.
            if (value > max)
            { value = max; }
            if (value < min)
            { value = min; }
            decimal val = (value - min) / (max - min);


            // Convert.ToByte rounds to nearest, ties to even. At val 0.5, 127.5 becomes 128 for
            // both red and blue. The array holds 255, then red, blue and green, with green always
            // 0.
            int red = Convert.ToByte(255 * val);
            int blue = Convert.ToByte(255 * (1-val));
            int green = 0;
            return new int[] { 255, red, blue, green };
        }

        public static byte[] FauxColourRGB(double val, double min, double max){
            byte r = 0, g = 0, b = 0;

             // Normalises to 0..1 and clamps. The byte casts below truncate. At 0 all channels are
             // 0 (black). At 1 red is 255 and blue and green are 0. Blue peaks at 0.2, and green
             // peaks at 0.6.
             val = (val-min)/(max-min);
             val = System.Math.Max(0.0, System.Math.Min(1.0, val));

             if(val <= 0.2)      b = (byte)((val / 0.2) * 255);
             else if(val <= 0.7) b = (byte)((1.0 - (val-0.2)/0.5) * 255);
             if(val >= 0.2 && val <= 0.6) 
                 g = (byte)((val-0.2)/0.4 * 255);
             else if(val > 0.6 && val <= 0.9) 
                 g = (byte)((1.0 - (val-0.6)/0.3) * 255);
             if(val >= 0.5) r =  (byte)((val-0.5)/0.5 * 255);

             return new byte[] { r, g, b };
        }

        private static ColorPoint ParseLine(string p)
        {
            ColorPoint ret = null;
            // Splits on single spaces, so repeated spaces create empty tokens that shift columns
            // and fail to parse.
            string[] toks = p.Split(' ');
            // Seven or more tokens are read as X, Y, Z and then R, G, B, A; any further tokens are
            // ignored.
            if (toks.Length >= 7)
            {
                ret = new ColorPoint
                {
                    X = Single.Parse(toks[0], CultureInfo.InvariantCulture ),
                    Y = Single.Parse(toks[1], CultureInfo.InvariantCulture),
                    Z = Single.Parse(toks[2], CultureInfo.InvariantCulture),
                    R = Int32.Parse(toks[3]),
                    G = Int32.Parse(toks[4]),
                    B = Int32.Parse(toks[5]),
                    A = Int32.Parse(toks[6])
                };
            }
            else if (toks.Length >= 3)
            {
                // Three to six tokens: only the coordinates are read, and the colour is derived
                // from Z.
                ret = new ColorPoint
                {
                    X = Single.Parse(toks[0], CultureInfo.InvariantCulture),
                    Y = Single.Parse(toks[1], CultureInfo.InvariantCulture),
                    Z = Single.Parse(toks[2], CultureInfo.InvariantCulture),
                    R = 0,
                    G = 0,
                    B = 0,
                    A = 0
                };

                //use a hardcoded depth range
                byte[] rgb = FauxColourRGB(ret.Z, -6.0, 0.0);
                // With the -6..0 range, Z of -6 or below is black, and Z of 0 or above is pure
                // red; alpha is made fully opaque.
                ret.A = 255;
                ret.R = rgb[0];
                ret.G = rgb[1];
                ret.B = rgb[2];
            }
            return ret;
        }
    }
}
