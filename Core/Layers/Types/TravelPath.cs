/*
 * Builds a point layer of the recorded travel path from a location table, one WGS84 point feature
 * per row, with every column copied as an attribute. The constructor loads the initial table, and
 * add can be called again to append more rows, after which the attribute definitions and the
 * extent are rebuilt.
 */
using System;
using Core.Layers.GenericOverlay;
using NetTopologySuite.Features;
using GeoAPI.Geometries;
using Core.Models;
using NetTopologySuite.Geometries;
using NetTopologySuite.Index.Quadtree;
using NetTopologySuite.Index.Strtree;
using System.Drawing;
using System.Data;
using Core.Layers.Interfaces;
using Core.Utils.Gis;

namespace Core.Layers.Types
{
    public class TravelPath : AbstractLayer
    {
        public const string LAYERNAME_TRAVELPATH = "travelpath";

        public TravelPath(Core.Models.FramesDataSet.LocationDataTable locations)
            : base(LAYERNAME_TRAVELPATH)
        {
                  add(locations);
        }

        public void add(Core.Models.FramesDataSet.LocationDataTable locations)
        {
            // A null table adds nothing and also skips the rebuild of definitions and extent.
            if (locations == null)
            {
                return;
            }

            foreach (Core.Models.FramesDataSet.LocationRow location in locations.Rows)
            {
                var attribs = new AttributesTable();
                foreach (DataColumn c in locations.Columns)
                {
                    // Attribute names are the table's column names, so the layer's attributes
                    // follow the table's schema.
                    attribs.AddAttribute(c.ColumnName, location[c]);
                }
                double longtitude = Convert.ToDouble(location.Longtitude);
                double latitude = Convert.ToDouble(location.Lattitude);
                double hoogte = Convert.ToDouble(location.Altitude);
                // Longitude is x and latitude y, with the altitude as z.
                IPoint g = new NetTopologySuite.Geometries.Point(longtitude, latitude, hoogte);
                g.SRID = 4326;
                var f = new Feature(g, attribs);
                this._featureCollection.Features.Add(f);
            }

              RebuildAttributeDefinitions();
            //reset the overall envelope

            _featureCollection.RefreshExtent();
        }

    }
}
