using System;
using Core.Layers.Interfaces;

namespace Core.Utils.Gis
{
    /// <summary>
    /// A camera position: latitude and longitude in degrees, altitude and camera height in metres
    /// and heading in degrees. Two positions are equal when all five values are.
    /// </summary>
    public class Position : IPosition
    {
        public double CameraHeight { get; set; }

        public double CurrentLat { get; set; }

        public double CurrentLon { get; set; }

        public double CurrentAlt { get; set; }

        public double CurrentHeading { get; set; }

        public bool Equals(IPosition other)
        {
            return other != null
                && CameraHeight.Equals(other.CameraHeight)
                && CurrentLat.Equals(other.CurrentLat)
                && CurrentLon.Equals(other.CurrentLon)
                && CurrentAlt.Equals(other.CurrentAlt)
                && CurrentHeading.Equals(other.CurrentHeading);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IPosition);
        }

        public override int GetHashCode()
        {
            return CurrentLat.GetHashCode() ^ (CurrentLon.GetHashCode() * 397) ^ CurrentAlt.GetHashCode();
        }
    }
}
