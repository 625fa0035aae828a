/*
 * Holds one location sample as a persistable row. A nested Point carries latitude, longitude and a
 * spatial reference id, beside altitude, orientation angles, satellite count, quality, a raw NMEA
 * string and a timestamp.
 */
using System;
using System.Data.SqlTypes;

namespace Telviren.DataHandling.ORM.BasicTypes
{
    using Interfaces;
    using Interfaces.Data;

    public class PersistableLocationRow : IPersistable
    {
        /// <summary>
        /// Implements IPoint and IGeography with auto-properties only, so Srid stays 0 unless a
        /// caller sets it.
        /// </summary>
        public class Point : IPoint, IGeography
        {
            public double Latitude
            {
                get;
                set;
            }

            public double Longitude
            {
                get;
                set;
            }

            public int Srid
            {
                get;
                set;
            }
        }

        public long Id
        {
            get;
            set;
        }

        public double Altitude
        {
            get;
            set;
        }

        public double Azimuth
        {
            get;
            set;
        }

        /// <summary>
        /// Location is a reference and stays null until assigned.
        /// </summary>
        public Point Location
        {
            get;
            set;
        }

        public double Heading
        {
            get;
            set;
        }

        public string NMEA
        {
            get;
            set;
        }

        public int NumberOfSatellites
        {
            get;
            set;
        }

        public double Pitch
        {
            get;
            set;
        }

        public double Quality
        {
            get;
            set;
        }

        public double Roll
        {
            get;
            set;
        }

        /// <summary>
        /// The DateTime Kind is not constrained here, so a stored stamp keeps whatever kind the
        /// caller assigned.
        /// </summary>
        public DateTime Stamp
        {
            get;
            set;
        }
    }
}
