/*
 * Makes random colours with each RGB channel from 0 to 159, which leaves out the lightest shades.
 * One Random instance is shared.
 */
using System;
using System.Drawing;

namespace Core.Visualizers.SensorData
{
    internal static class UtilityMethods
    {
        private static readonly Random _random = new Random();

        public static Color GetRandomTimeSeriesColor()
        {
            return Color.FromArgb(_random.Next(160), _random.Next(160), _random.Next(160));
        }
    }
}
