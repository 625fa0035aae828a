/*
 * Draws travel points with a bitmap symbol and resolves a map click to the single nearest point.
 * Each constructor checks whether the features' extent has zero width and height, which means
 * every point shares one location. In that case SetStyle sets no zoom cap, so the lone location is
 * not hidden by the zoom limit; otherwise points show only up to zoom 100. CheckGeometryClicked
 * turns the click envelope into a bounding box and asks FindClosest for the feature nearest its
 * centre. It wraps the result in a list of at most one item.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Core.Layers.Interfaces;
using Core.Maps.SMap;
using Core.Utils.Gis;
using Core.Utils.Types;
using Core.Utils.TypesSharpMap;
using ObneNex.Interfaces;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using GeoAPI.Geometries;
using SharpMap;
using SharpMap.Data;
using SharpMap.Layers;
using ILayer = Core.Layers.Interfaces.ILayer;
using SharpMap.Styles;
using Bitmap = System.Drawing.Bitmap;
using Point = NetTopologySuite.Geometries.Point;

public class TravelPointRenderer : AbstractVectorLayerRenderer
{
    private bool _singleLocation = false;

    public TravelPointRenderer(ILayer layers) : base(layers, "travelpointrenderer")
    {
        // A zero-sized extent means one feature, or several at the identical coordinate.
        if (layers.FeatureCollection.Extent.Height == 0 && layers.FeatureCollection.Extent.Width == 0)
        {
            _singleLocation = true;
        }
    }
    public TravelPointRenderer(ILayer layers, string layername) : base(layers, layername)
    {
        if (layers.FeatureCollection.Extent.Height == 0 && layers.FeatureCollection.Extent.Width == 0)
        {
            _singleLocation = true;
        }
    }

    public override void SetStyle(VectorLayer vlayer)
    {
        vlayer.Enabled = Visible;
        vlayer.SmoothingMode = SmoothingMode.AntiAlias;
        vlayer.Style = new VectorStyle();
        vlayer.Style.Symbol = Core.Maps.Resources.travelpoint;
        vlayer.Style.Enabled = Visible;
        
        if (!_singleLocation)
        {
            vlayer.MaxVisible = 100;
        }
    }

    public override Size? ClickBox()
    {
        return new Size(40,40);
    }

    public override List<ILayerFeature> CheckGeometryClicked(Envelope box)
    {

        try
        {
            var ll = VectorLayer;
            var mapping = LayerMapping;

            // The exception is caught below, so a missing layer yields an empty list rather than
            // an error.
            if (ll == null)
                throw new InvalidCastException("Layer is not of type VectorLayer");

            var boundingBox = new TelvirenBoundingBox(box);
            var gs = FindClosest(ll, mapping, box, boundingBox.CenterPoint);
            if (gs != null)
            {
                var ff = new LayerFeature(gs, Layer);
                return new List<ILayerFeature>
                {
                    ff
                };
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
        return new List<ILayerFeature>();
    }

    private Feature FindClosest(VectorLayer layer, IDictionary<string, Feature> mapping, Envelope box,Point point)
    {
        Feature toReturn = null;
        double distance = 0;
        // Non-interactive layers return null, so clicks on them select nothing.
        if (Interactive && layer != null && layer.DataSource != null)
        {
            var fd = new FeatureDataSet();

            var boundingBox = new TelvirenBoundingBox(box);
            // Only features intersecting the box become candidates; the results land in
            // fd.Tables[0].
            layer.DataSource.ExecuteIntersectionQuery(boundingBox.Envelope(), fd);
            
            foreach (FeatureDataRow row in fd.Tables[0].Rows)
            {
                var feature = GetFeature(row);
                if (feature != null)
                {
                    var cent = feature.Geometry.Centroid;
                    // Squared distance ranks candidates the same as true distance without a square
                    // root; a centroid at (3,4) from a click at (0,0) scores 25.
                    var l = ((cent.X - point.X) * (cent.X - point.X)) + ((cent.Y- point.Y)*(cent.Y- point.Y));
                    // The null test makes the first valid feature the initial best, so the
                    // starting distance of 0 never wins by default.
                    if (l < distance || toReturn == null)
                    {
                        toReturn = feature;
                        distance = l;
                    }
                }
            }
        }
        return toReturn;
    }
}
