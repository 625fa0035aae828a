/*
 * GeometryScriptSettings holds the generator that GeometryScript applies to each source feature.
 * Each of the four generators builds a new feature that keeps the input's attributes and replaces
 * its geometry. Tile, Arc and Grid use FeatureProjectionModel to build a shape around the feature
 * in a local frame. They rotate it by heading and project it back to a WGS84 polygon. Heightline
 * makes a two-point vertical line from the feature's first coordinate.
 */
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Layers.IO.Readers;
using Core.Layers.IO.Writers;
using Core.Layers.IO.Scripts;
using ObneNex.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Forms;
using Telviren.SDK;
using Core.Utils.Gis;
using NetTopologySuite.Geometries;
using Telviren.SDK.Data.Types;
using System.ComponentModel;
using NetTopologySuite.Features;
using GeoAPI.Geometries;
using Core.Utils.Gis.Projections;
using Telviren.SDK.Math.Geometries;

namespace Core.Layers.Scripting.GIS
{
    public class GeometryScriptSettings : LayerScriptSettings
    {
        public IGeometryScripType Type
        {
            get;
            set;
        }
    }

    class TileScriptType : IGeometryScripType
    {
        [Browsable(false)]
        public string Name
        {
            get { return "Tile"; }
        }
        public double Height { get; set; }
        public double Width { get; set; }
        public Boolean RotateWithHeading { get; set; }

        public List<Feature> Transform(Feature feat)
        {
            // The result is a new Feature that carries over the input's geometry and attributes.
            // Only its Geometry property is reassigned below.
            Feature f = new Feature(feat.Geometry, feat.Attributes);
            FeatureProjectionModel proj = new FeatureProjectionModel((NetTopologySuite.Geometries.Geometry)f.Geometry, FeatureProjectionModel.Layout.LONLAT);
            double rot = 0;
            if (RotateWithHeading)
            {
                if (feat.Attributes.GetNames().Contains("Azimuth"))
                {
                    // The attribute must hold a boxed double. Unboxing an int or a string throws,
                    // and GeometryScript then drops the feature.
                    rot = (Double)feat.Attributes["Azimuth"];
                }
            }
            GeneralMatrix mat = MatrixtGeometryProvider.Tile(proj.MatrixReference, Height, Width);
            // The angle is -(90 + azimuth) degrees in radians. Azimuth 30 gives -120°, about
            // -2.094 rad. Without a heading, rot stays 0, so the shape is still turned by -90°.
            GeneralMatrix rotmat = GeneralMatrix.Rotation(0, 0, ((-90d) - rot) * (Math.PI / 180d));
            // The rotation is applied to the tile points before they are projected back, so it
            // acts in the local frame.
            GeneralMatrix gm = mat * rotmat;
            GeneralMatrix refmat = (proj.ReProject(gm) as GeneralMatrix);
            f.Geometry = Core.Utils.Gis.GeoApiGeometriesProvider.NTSGeometricShapeProvider.Polygon(refmat);
            // 4326 is the EPSG code for WGS84, which matches the script's reported Epsg.
            f.Geometry.SRID = 4326;
            return new List<Feature>() { f };
        }
    }

    class HeightlineScriptType : IGeometryScripType
    {

        [Browsable(false)]
        public string Name
        {
            get { return "Heightline"; }
        }
        public double Height { get; set; }
        public double Offset { get; set; }
        public List<Feature> Transform(Feature feat)
        {
            Feature f = new Feature(feat.Geometry, feat.Attributes);
            // Geometry.Coordinate is the geometry's first coordinate, so for a line or polygon
            // only its first vertex is used.
            Coordinate lower = new Coordinate(feat.Geometry.Coordinate);
            Coordinate higher = new Coordinate(feat.Geometry.Coordinate);
            // With Z 10, Offset 2 and Height 5, the first vertex gets Z 17 and the second gets Z
            // 12. A missing Z (NaN) stays NaN.
            lower.Z += Offset + Height;
            higher.Z += Offset;
            List<Coordinate> lst = new List<Coordinate>() { lower, higher };
            NetTopologySuite.Geometries.LineString ls = new NetTopologySuite.Geometries.LineString(lst.ToArray());

            f.Geometry = ls;
            f.Geometry.SRID = 4326;
            return new List<Feature>() { f };
        }
    }

    class ArcScriptType : IGeometryScripType
    {


        [Browsable(false)]
        public string Name
        {
            get { return "Arc"; }
        }
        public double Radius { get; set; }
        public double StartAngle { get; set; }
        public double StopAngle { get; set; }
        public Boolean RotateWithHeading { get; set; }
        public Int32 Segments { get; set; }
        public ArcScriptType()
        {
            // These defaults describe a full circle, 0 to 360, built from 20 segments with radius
            // 1.
            Segments = 20;
            Radius = 1;
            StopAngle = 360;
            StartAngle = 0;
        }
        public List<Feature> Transform(Feature feat)
        {
            Feature f = new Feature(feat.Geometry, feat.Attributes);
            FeatureProjectionModel proj = new FeatureProjectionModel((NetTopologySuite.Geometries.Geometry)f.Geometry, FeatureProjectionModel.Layout.LONLAT);
            double rot = 0;
            if (RotateWithHeading)
            {
                if (feat.Attributes.GetNames().Contains("Azimuth"))
                {
                    // As in Tile, a non-double Azimuth throws, and the feature is dropped.
                    rot = (Double)feat.Attributes["Azimuth"];
                }
            }
            GeneralMatrix mat = MatrixtGeometryProvider.Arc(proj.MatrixReference, Radius, StartAngle, StopAngle, Segments,true);
            // The same -(90 + azimuth) degree rotation as in Tile applies here. Without a heading,
            // the arc's start angle ends up 90° clockwise from the local axis.
            GeneralMatrix rotmat = GeneralMatrix.Rotation(0, 0, ((-90d) - rot) * (Math.PI / 180d));
            GeneralMatrix gm = mat * rotmat;
            GeneralMatrix refmat = (proj.ReProject(gm) as GeneralMatrix);
            f.Geometry = Core.Utils.Gis.GeoApiGeometriesProvider.NTSGeometricShapeProvider.Polygon(refmat);
            f.Geometry.SRID = 4326;
            return new List<Feature>() { f };
        }
    }

    class GridScriptType : IGeometryScripType
    {
        [Browsable(false)]
        public string Name
        {
            get { return "Grid"; }
        }
        public Int32 Rows { get; set; }
        public Int32 Cols { get; set; }
        public Double Length { get; set; }
        public Boolean RotateWithHeading { get; set; }
        public List<Feature> Transform(Feature feat)
        {
            Feature f = new Feature(feat.Geometry, feat.Attributes);
            FeatureProjectionModel proj = new FeatureProjectionModel((NetTopologySuite.Geometries.Geometry)f.Geometry, FeatureProjectionModel.Layout.LONLAT);
            double rot = 0;
            if (RotateWithHeading)
            {
                if (feat.Attributes.GetNames().Contains("Azimuth"))
                {
                    rot = (Double)feat.Attributes["Azimuth"];
                }
            }
            // The overall extent is Length*Rows by Length*Cols, with cells of size Length. Rows 3,
            // Cols 4 and Length 10 give 30 by 40. The defaults of 0 give a zero-size grid.
            GeneralMatrix mat = MatrixtGeometryProvider.Grid(proj.MatrixReference, Length * Rows, Length * Cols, Length);
            GeneralMatrix rotmat = GeneralMatrix.Rotation(0, 0, ((-90d) - rot) * (Math.PI / 180d));
            GeneralMatrix gm = mat * rotmat;
            GeneralMatrix refmat = (proj.ReProject(gm) as GeneralMatrix);
            // The grid's points are turned into a single polygon, the same way as for Tile and
            // Arc.
            f.Geometry = Core.Utils.Gis.GeoApiGeometriesProvider.NTSGeometricShapeProvider.Polygon(refmat);
            f.Geometry.SRID = 4326;
            return new List<Feature>() { f };
        }
    }




}
