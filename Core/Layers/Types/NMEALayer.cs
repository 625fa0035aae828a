/*
 * Builds a read-only point layer from recorded GPS readings. Each NMEALayerData becomes a WGS84
 * point feature carrying the reading's id, times, position and heading, plus a display colour and
 * a selected-state colour. A static counter shared by every NMEALayer instance chooses the colour,
 * so each layer built in the process gets a different one until the fixed palette runs out.
 */
using System;
using System.Collections.Generic;
using NetTopologySuite.Features;

namespace Core.Layers.Types
{

    /// <summary>
    /// One GPS reading paired with the time it was grabbed and an id; each one becomes at most one
    /// feature.
    /// </summary>
    public class NMEALayerData
    {
        public Sicily.Gps.GpsReading GpsReading { get; set; }

        public DateTime GrabbedTime { get; set; }

        public string Id { get; set; }
    }

    public class NMEALayer : Core.Layers.GenericOverlay.AbstractLayer
    {
        /// <summary>
        /// Counts the layers constructed across the process and indexes _colors; it only grows.
        /// </summary>
        public static int NMEA_LAYER_INSTANCES = 0;
        public static System.Drawing.Color[] _colors = new System.Drawing.Color[] {System.Drawing.Color.Blue, System.Drawing.Color.Green, System.Drawing.Color.Gold };

        public NMEALayer(string layername, IList<NMEALayerData> data)
            :
            base(layername)
        {
            System.Drawing.Color color;

            // The first three layers get blue, green and gold. From the fourth on, a colour is
            // random, with each channel in 0 to 254 because Next(255) excludes 255.
            if (NMEA_LAYER_INSTANCES < _colors.Length)
            {
                    color= _colors[NMEA_LAYER_INSTANCES];
            }
            else
            {
                var rand = new System.Random();
                    color = System.Drawing.Color.FromArgb(rand.Next(255), rand.Next(255), rand.Next(255));
            }

            foreach (NMEALayerData d in data)
            {
                var at = new NetTopologySuite.Features.AttributesTable();
                var gps = d.GpsReading;
                at.AddAttribute("Id", d.Id);
                at.AddAttribute("GrabbedTime", d.GrabbedTime);
                at.AddAttribute("UtcDateTime", gps.Summary.UtcDateTime);
                at.AddAttribute("Latitude", gps.Summary.Position.Latitude);
                at.AddAttribute("Longtitude", gps.Summary.Position.Longitude);
                at.AddAttribute("Heading", gps.Summary.Heading);
                at.AddAttribute("COLOR_A", color.A);
                at.AddAttribute("COLOR_R", color.R);
                at.AddAttribute("COLOR_G", color.G);
                at.AddAttribute("COLOR_B", color.B);
                // With Gold (255, 215, 0), the selected colour comes out as (215, 255, 0).
                at.AddAttribute("SELECTED_COLOR_A", color.A);
                at.AddAttribute("SELECTED_COLOR_R", color.G);//the red and green channels are swapped on purpose
                at.AddAttribute("SELECTED_COLOR_G", color.R);//the red and green channels are swapped on purpose
                at.AddAttribute("SELECTED_COLOR_B", color.B);

                at.AddAttribute("GUID", Guid.NewGuid().ToString());
                // True while the collection is still empty. A reading whose position fails is not
                // added, so among the added features only the first one carries true.
                at.AddAttribute("SELECTED", _featureCollection.Features.Count == 0 ? true : false);

                double longt = 0;
                double lat = 0;
                double height = 0;//because we have no height from the GPS receiver
                // Readings without a valid latitude or longitude are skipped; the point takes
                // longitude as x and latitude as y.
                if (Sicily.Gps.WGS84.Latitude(gps, out lat) && Sicily.Gps.WGS84.Longtitude(gps, out longt))
                {
                    var geometry = new NetTopologySuite.Geometries.Point(longt, lat, height);
                    geometry.SRID = 4326;
                    var feature = new NetTopologySuite.Features.Feature(geometry, at);
                    this._featureCollection.Features.Add(feature);
                }
            }
            // Incremented after the features are built, so a constructor that throws does not use
            // up a colour.
            NMEALayer.NMEA_LAYER_INSTANCES++;

            // Recomputes the extent once, after all features are in.
            FeatureCollection.RefreshExtent();
        }
    }
}
