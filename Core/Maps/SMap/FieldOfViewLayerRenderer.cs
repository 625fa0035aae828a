/*
 * Keeps one feature row describing a position, travel course, view azimuth and field-of-view
 * angle, and exposes it as a SharpMap vector layer whose point symbol is a drawn bitmap. Update
 * converts the point to map coordinates through the control and stores each value as
 * invariant-culture text. It then redraws a pie wedge on a reused bitmap, sets that bitmap as the
 * layer's symbol and raises UpdateLayer. Equals compares candidate values with the stored text, so
 * a caller can tell whether the row already matches. The layer is handed out through
 * GetSharpMapLayer, and the click-test members report nothing.
 */
using System;

using System.Collections.Generic;
using NetTopologySuite.Geometries;
using NetTopologySuite.Features;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

using SharpMap.Data;
using SharpMap.Styles;
using SharpMap.Data.Providers;
using SharpMap.Layers;

using GeoAPI.Geometries;

using Core.Utils.Types;
using ObneNex.Interfaces;
using log4net;

namespace Core.Maps.SMap
{
    public class FieldOfViewLayerRenderer : ICanProvideSharpLayer, IDisposable
    {
        private static ILog log = LogManager.GetLogger(typeof(FieldOfViewLayerRenderer));
        /// <summary>
        /// Identifies this instance in the console messages written by Update's error handler and
        /// by Dispose.
        /// </summary>
        private System.Guid _guid = System.Guid.NewGuid();

        /// <summary>
        /// Side in pixels of the square the pie is drawn in; the bitmap adds FOV_PADDING on each
        /// side, so it is 104 x 104.
        /// </summary>
        private const int FOV_SIZE = 100;
        private const int FOV_PADDING = 2;

        private bool _isDisposed = false;

        private VectorLayer _fovLayer;
        private FeatureDataRow _fovRow;
        /// <summary>
        /// One bitmap for the instance's lifetime; every Update clears it and draws over it.
        /// </summary>
        private Bitmap _bmp = new Bitmap(FOV_SIZE + FOV_PADDING * 2, FOV_SIZE + FOV_PADDING * 2);
        private Pen _pen = new Pen(Color.Red, 0.75F);

        /// <summary>
        /// Invariant formatting makes 12.5 always "12.5" and never "12,5", so Update and Equals
        /// produce comparable text under any current culture.
        /// </summary>
        private IFormatProvider _formatter = CultureInfo.InvariantCulture.NumberFormat;

        public FieldOfViewLayerRenderer()
        {
            // Columns added by name only default to string, which matches the formatted text
            // Update writes into them.
            var fovTable = new FeatureDataTable();
            fovTable.Columns.Add("x");
            fovTable.Columns.Add("y");
            fovTable.Columns.Add("travelcourse");
            fovTable.Columns.Add("viewazimuth");
            fovTable.Columns.Add("viewfov");

            // The table only ever holds this one row, which Update edits in place instead of
            // adding rows.
            _fovRow = fovTable.NewRow();
            // Placeholder geometry at the origin until the first Update replaces it.
            _fovRow.Geometry = new NetTopologySuite.Geometries.Point(0, 0);
            fovTable.AddRow(_fovRow);

            _fovLayer = new VectorLayer("fov");
            _fovLayer.SmoothingMode = SmoothingMode.AntiAlias;

            _fovLayer.DataSource = new GeometryFeatureProvider(fovTable);
            _fovLayer.SRID = 4326;
            // The layer starts disabled and nothing in this class enables it, so it draws only
            // after the owner turns it on.
            _fovLayer.Enabled = false;
            _fovLayer.Style = new VectorStyle();
            // No offset, rotation or scaling, so the wedge's direction comes only from the angles
            // drawn into the bitmap.
            _fovLayer.Style.SymbolOffset = new PointF(0, 0);
            _fovLayer.Style.SymbolRotation = 0;
            _fovLayer.Style.SymbolScale = 1;
        }

        public void Update(SharpMapControl control, IPoint geometry, double travelCourse, double viewAzimuth, double viewFov)
        {
            // Does nothing once the layer is missing or has been disposed.
            if (_fovLayer != null && !_fovLayer.IsDisposed)
            {
                try
                {
                    // Only the geometry is converted to map coordinates; the x and y columns keep
                    // the input values, which is what Equals compares against.
                    _fovRow.Geometry = control.ConvertToMap(new NetTopologySuite.Geometries.Point(geometry.X, geometry.Y));
                    _fovRow["x"] = geometry.X.ToString(_formatter);
                    _fovRow["y"] = geometry.Y.ToString(_formatter);
                    _fovRow["travelcourse"] = travelCourse.ToString(_formatter);
                    _fovRow["viewazimuth"] = viewAzimuth.ToString(_formatter);
                    _fovRow["viewfov"] = viewFov.ToString(_formatter);

                    // Create the image on each update - e.g. always call Update()
                    var graphics = Graphics.FromImage(_bmp);
                    graphics.SmoothingMode = SmoothingMode.AntiAlias;
                    graphics.Clear(Color.Transparent);

                    // GDI+ angles run clockwise from 3 o'clock, so subtracting 90 makes course
                    // plus azimuth a bearing from straight up, and subtracting half the fov
                    // centres the wedge on it. For example, course 30, azimuth 15 and fov 60 give
                    // 30 + 15 - 90 - 30 = -75, and the 60-degree sweep ends at -15. That centres
                    // the wedge on -45, which is 45 degrees clockwise from up.
                    float startAngle = (float)(travelCourse + viewAzimuth - 90 - viewFov / 2);
                    var rect = new Rectangle(FOV_PADDING, FOV_PADDING, FOV_SIZE, FOV_SIZE);
                    // The rectangle sits FOV_PADDING pixels inside the bitmap, so the outline is
                    // drawn away from the bitmap's edge.
                    graphics.DrawPie(_pen, rect, startAngle, (float)viewFov);
                    graphics.Dispose();

                    // The same bitmap instance is assigned every time; UpdateLayer subscribers are
                    // told that the layer content changed.
                    _fovLayer.Style.Symbol = _bmp;
                    if (UpdateLayer != null)
                        UpdateLayer(this);
                }
                catch (Exception exception)
                {
                    // Any failure is only written to the console with this instance's guid; values
                    // assigned before the failure stay in the row.
                    Console.WriteLine("FieldOfViewLayerRender {0} Error {1}", _guid, exception);
                }
            }
        }

        /// <summary>
        /// Ignores the control and returns the same layer object on every call.
        /// </summary>
        ILayer ICanProvideSharpLayer.GetSharpMapLayer(SharpMapControl control)
        {
            return _fovLayer;
        }

        public event UpdateLayerDelegate UpdateLayer;
        public event RebuildLayerDelegate RebuildLayer;

        /// <summary>
        /// Always empty, so the wedge never reports a click hit.
        /// </summary>
        public List<ILayerFeature> CheckGeometryClicked(Envelope box)
        {
            return new List<ILayerFeature>();
        }

        /// <summary>
        /// Compares text, not numbers: 1.0 and 1 both format as "1" and match. Before the first
        /// Update, the cells hold DBNull, which equals no string, so the result is false. This
        /// overload does not override object.Equals.
        /// </summary>
        public bool Equals(IPoint point, double travelCourse, double viewAzimuth, double viewFov)
        {
            if (!_fovRow["x"].Equals(point.X.ToString(_formatter))) return false;
            if (!_fovRow["y"].Equals(point.Y.ToString(_formatter))) return false;
            if (!_fovRow["travelcourse"].Equals(travelCourse.ToString(_formatter))) return false;
            if (!_fovRow["viewazimuth"].Equals(viewAzimuth.ToString(_formatter))) return false;
            if (!_fovRow["viewfov"].Equals(viewFov.ToString(_formatter))) return false;
            return true;
        }

        /// <summary>
        /// Null means the layer offers no click box.
        /// </summary>
        public Rectangle? ClickBox()
        {
            return null;
        }

        #region IDisposable Members

        /// <summary>
        /// Only records the flag and writes the guid; Update's guard checks the layer's own
        /// IsDisposed, not this flag.
        /// </summary>
        public void Dispose()
        {
            _isDisposed = true;
            Console.WriteLine(@"FOV Layer :: " + _guid);
        }

        #endregion
    }
}
