/*
 * Builds vertical wall features from consecutive coordinates of each input feature and writes them
 * to the destination edit layer. Init runs from the constructor. It creates an EditFeatureWriter
 * on the "Destination" input, sets this object as Writer and opens a Reader on the main layer.
 * Write passes each feature to Surfaces, which picks the qualifying segments. GenerateFeature then
 * raises each segment by _additionalHeight into a quad, converts it with GEO2ECEF, and attaches
 * the result and its unit normal as attributes. Dispose rebuilds the destination's attribute
 * definitions before closing the writer.
 */
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Layers.IO.Writers;
using Core.Utils.Gis.GeoApiGeometriesProvider;
using GeoAPI.Geometries;
using Telviren.SDK.Data.Types;
using Telviren.SDK.Math.Gis;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Core.Layers.Scripting.Surface
{
    public class SurfacesScript : ILayerScript, IFeatureWriter, IDisposable
    {
        public IFeatureReader Reader
        {
            get;
            private set;
        }

        public IFeatureWriter Writer
        {
            get;
            private set;
        }

        /// <summary>
        /// Created in Init, and every Write forwards to it, so Init must run first; the constructor
        /// makes sure it does.
        /// </summary>
        private EditFeatureWriter _editWriter;
        public override string ToString()
        {
            return "Surfaces Generator";
        }
        public ILayerScriptSettings Settings
        {
            get;
            private set;
        }
        public SurfacesScript(ILayerScriptSettings settings)
        {
            Init(settings);
        }

        public void Write(IEnumerable<Feature> features)
        {
            foreach (var item in features)
            {
                // Each input feature becomes zero or more wall features, which are written as one
                // batch.
                _editWriter.Write(Surfaces(item));
            }
        }
        /// <summary>
        /// Height added to the Z of both segment ends to form the top edge of each wall.
        /// </summary>
        private double _additionalHeight = 50;
        public List<Feature> Surfaces(Feature feature)
        {
            var featuresList = new List<Feature>();
            // With a single coordinate the result is an empty list; with n coordinates the loop
            // checks n - 1 segments.
            if (feature.Geometry.Coordinates.Count() > 1)
            {
                var vals = feature.Geometry.Coordinates;
                for (int i = 0; i != vals.Count() - 1; ++i)
                {
                    var c1 = vals[i];
                    var c2 = vals[i + 1];

                    // A segment becomes a wall only if its ends have equal Z within 0.0001 and
                    // differ in both X and Y. For example, (0,0,10)-(1,1,10.00005) qualifies,
                    // while (0,0,10)-(0,1,10) is skipped because X is equal.
                    var b1b2 = Math.Abs(c1.Z - c2.Z) < 0.0001;
                    var bx = (c1.X != c2.X);
                    var by = (c1.Y != c2.Y);
                    if (b1b2)
                        if (bx)
                            if (by)
                                featuresList.Add(GenerateFeature(feature, c1, c2));
                }
            }
            return featuresList;
        }

        public Feature GenerateFeature(Feature f, Coordinate lhs, Coordinate rhs)
        {
            // The output keeps a copy of the whole input geometry but starts with an empty
            // attribute table, so input attributes are not carried over. The wall itself lives
            // only in the attributes added below.
            var f1 = new Feature((Geometry)f.Geometry.Copy(), new AttributesTable());
            var Points = new List<Coordinate>();

            // The top corners are raised on copies, so lhs and rhs stay unchanged; for example,
            // lhs Z 10 gives c1 Z 60.
            var c1 = (Coordinate)lhs.Copy();
            c1.Z += _additionalHeight;
            var c2 = (Coordinate)rhs.Copy();
            c2.Z += _additionalHeight;

            // The order bottom-left, bottom-right, top-right, top-left walks around the quad's
            // outline.
            Points.Add(lhs);
            Points.Add(rhs);
            Points.Add(c2);
            Points.Add(c1);
            GeneralMatrix m1 = NTSGeometricShapeProvider.Points(Points, true);
            GeneralMatrix gm2 = GeneralMatrixGis.GEO2ECEF(m1);
            IGeometry gi = NTSGeometricShapeProvider.Polygon(gm2);
            f1.Attributes.AddAttribute("ECEF_MATRIX", gm2);
            f1.Attributes.AddAttribute("ECEF_GEOM", gi);


            // Edge vectors run from the first polygon coordinate to the second and third; their
            // cross product is perpendicular to the wall plane.
            IPoint o = new Point(gi.Coordinates[1].X - gi.Coordinates[0].X, gi.Coordinates[1].Y - gi.Coordinates[0].Y, gi.Coordinates[1].Z - gi.Coordinates[0].Z);
            IPoint k = new Point(gi.Coordinates[2].X - gi.Coordinates[0].X, gi.Coordinates[2].Y - gi.Coordinates[0].Y, gi.Coordinates[2].Z - gi.Coordinates[0].Z);

            var q = Cross(o, k);
            f1.Attributes.AddAttribute("ECEF_NORM_PLANE", Normalize(q));

            return f1;
        }

        private IPoint Cross(IPoint a, IPoint b)
        {
            // Standard 3D cross product a × b, computed component by component.
            var p = new Point(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
            p.SRID = 6500;
            return p;
        }

        private IPoint Normalize(IPoint a)
        {
            // Divides each component by the vector length, so a zero-length vector gives NaN
            // components.
            var d = System.Math.Sqrt(a.X * a.X + a.Y * a.Y + a.Z * a.Z);
            var p = new Point(a.X / d, a.Y / d, a.Z / d);
            p.SRID = 6500;
            return p;
        }

        #region LayerScript implementation

        /// <summary>
        /// The getter always returns null and the setter discards the handler, so this script
        /// raises no progress or completion events.
        /// </summary>
        public ProgressChangedEventHandler ProgressChanged
        {
            get { return null; }
            set { }
        }
        public EventHandler ScriptCompleted
        {
            get { return null; }
            set { }
        }

        public void Init(ILayerScriptSettings settings)
        {
            Settings = settings;
            this._editWriter = new Core.Layers.IO.Writers.EditFeatureWriter(settings.GetInputLayer<IEditLayer>("Destination"));
            this._editWriter.SetMergeType(EditFeatureWriter.MergeType.ALL);
            Writer = this;
            // Features are read from the main layer, while the results go to the "Destination"
            // layer.
            Reader = Core.Layers.IO.Readers.ReaderProvider.Get(Settings.MainLayer);


        }
        public EPSG Epsg
        {
            get
            {
                return EPSG.UNKOWN;
            }
        }
        #endregion
        #region IDisposable implementation

        public void Dispose()
        {
            if (this._editWriter != null)
            {
                // A rebuild is requested only when the destination layer is an IAbstractLayer, and
                // it happens before the writer is disposed.
                if (this._editWriter.Layer is IAbstractLayer)
                    (this._editWriter.Layer as IAbstractLayer).ForceRebuildAttributeDefinitions();
                this._editWriter.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Incoming definitions are ignored; Dispose rebuilds the destination's definitions
        /// instead.
        /// </summary>
        public void MergeAttributeDefinitions(IEnumerable<KeyValuePair<string, Type>> attributeDefinitions)
        {
        }
    }
}
