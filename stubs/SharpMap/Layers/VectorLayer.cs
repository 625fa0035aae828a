// Stand-in for SharpMap 1.x: vector and label layers over a data provider (drawing is plain).
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using SharpMap.Data;
using SharpMap.Data.Providers;
using SharpMap.Rendering.Thematics;
using SharpMap.Styles;

namespace SharpMap.Layers
{
    /// <summary>A layer that shows the geometries of a data provider.</summary>
    public class VectorLayer : Layer
    {
        /// <summary>Creates a layer with a default style and no data source.</summary>
        public VectorLayer(string layername)
        {
            LayerName = layername;
            Style = new VectorStyle();
            SmoothingMode = SmoothingMode.AntiAlias;
        }

        /// <summary>Creates a layer over the given provider.</summary>
        public VectorLayer(string layername, IProvider dataSource) : this(layername)
        {
            DataSource = dataSource;
        }

        /// <summary>The provider of the layer's features.</summary>
        public IProvider DataSource { get; set; }

        /// <summary>The style used when no theme is set.</summary>
        public VectorStyle Style { get; set; }

        /// <summary>Gives each feature its own style.</summary>
        public ITheme Theme { get; set; }

        /// <summary>Smoothing used when drawing.</summary>
        public SmoothingMode SmoothingMode { get; set; }

        public override Envelope Envelope
        {
            get { return ProviderExtents(DataSource); }
        }

        /// <summary>
        /// Adds a table of the features whose envelope meets the box (map coordinates); their
        /// geometries come back in map coordinates.
        /// </summary>
        public void ExecuteIntersectionQuery(Envelope box, FeatureDataSet ds)
        {
            if (DataSource == null)
            {
                throw new InvalidOperationException("DataSource property not set on layer '" + LayerName + "'");
            }
            var transform = CoordinateTransformation == null ? null : CoordinateTransformation.MathTransform;
            if (transform != null)
            {
                box = GeometryTransform.TransformBox(box, transform.Inverse());
            }
            var before = ds.Tables.Count;
            var wasOpen = DataSource.IsOpen;
            if (!wasOpen)
            {
                DataSource.Open();
            }
            try
            {
                DataSource.ExecuteIntersectionQuery(box, ds);
            }
            finally
            {
                if (!wasOpen)
                {
                    DataSource.Close();
                }
            }
            if (transform == null)
            {
                return;
            }
            for (var i = before; i < ds.Tables.Count; i++)
            {
                foreach (var row in ds.Tables[i].Rows)
                {
                    var feature = row as FeatureDataRow;
                    if (feature != null)
                    {
                        feature.Geometry = GeometryTransform.TransformGeometry(feature.Geometry, transform);
                    }
                }
            }
        }
    }

    /// <summary>A layer that labels the features of a data provider.</summary>
    public class LabelLayer : Layer
    {
        /// <summary>Creates a layer with a default label style.</summary>
        public LabelLayer(string layername)
        {
            LayerName = layername;
            Style = new LabelStyle();
            SmoothingMode = SmoothingMode.AntiAlias;
        }

        /// <summary>The provider of the features to label.</summary>
        public IProvider DataSource { get; set; }

        /// <summary>The column that holds the label text.</summary>
        public string LabelColumn { get; set; }

        /// <summary>The label style.</summary>
        public LabelStyle Style { get; set; }

        /// <summary>Smoothing used when drawing.</summary>
        public SmoothingMode SmoothingMode { get; set; }

        public override Envelope Envelope
        {
            get { return ProviderExtents(DataSource); }
        }
    }

    /// <summary>A layer of web tiles from a BruTile source (drawing is plain).</summary>
    public class TileLayer : Layer
    {
        protected readonly BruTile.ITileSource _source;

        /// <summary>Shows the tiles of the source.</summary>
        public TileLayer(BruTile.ITileSource tileSource, string layerName)
            : this(tileSource, layerName, Color.Empty, true)
        {
        }

        /// <summary>Shows the tiles of the source, with a colour drawn transparent.</summary>
        public TileLayer(BruTile.ITileSource tileSource, string layerName, Color transparentColor, bool showErrorInTile)
        {
            _source = tileSource;
            LayerName = layerName;
            TransparentColor = transparentColor;
            ShowErrorInTile = showErrorInTile;
        }

        /// <summary>The colour drawn transparent.</summary>
        public Color TransparentColor { get; private set; }

        /// <summary>Whether a failed tile shows its error.</summary>
        public bool ShowErrorInTile { get; private set; }

        /// <summary>The extent of the source's schema.</summary>
        public override Envelope Envelope
        {
            get
            {
                var e = _source.Schema.Extent;
                return new Envelope(e.MinX, e.MaxX, e.MinY, e.MaxY);
            }
        }
    }

    /// <summary>A GDAL raster layer; no raster library is present, so it has no extent and draws nothing.</summary>
    public class GdalRasterLayer : Layer
    {
        /// <summary>Names the layer and the raster file.</summary>
        public GdalRasterLayer(string strLayerName, string imageFilename)
        {
            LayerName = strLayerName;
            Filename = imageFilename;
        }

        /// <summary>The raster file.</summary>
        public string Filename { get; private set; }

        /// <summary>The colour treated as no data.</summary>
        public Color NoDataInitColor { get; set; }

        public override Envelope Envelope
        {
            get { return new Envelope(); }
        }
    }
}
