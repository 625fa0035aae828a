/*
 * Shows a crosshair at the cursor's map position, tinted by the distance between that point and
 * the provider's current position. The constructor precolors one crosshair for each whole distance
 * from 0 to 14. CursorMoved replaces the layer's features with a single point, raises
 * CursorPositionChanged and invalidates the layer. SetStyle then picks the bitmap whose key is
 * nearest the measured distance. Dispose releases the bitmaps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using Core.Layers.Interfaces;
using Core.Utils.Gis;
using ObneNex.Interfaces;
using NetTopologySuite.Geometries;
using SharpMap.Layers;
using ILayer = Core.Layers.Interfaces.ILayer;
using SharpMap.Styles;
using Feature = NetTopologySuite.Features.Feature;

namespace Core.Maps.SMap.LayerRenderers
{
    public class CursorRenderer : AbstractVectorLayerRenderer, IHaveCurrentLatLon
    {
        public event CursorPositionChangedDelegate CursorPositionChanged;
        /// <summary>
        /// Sorted by distance key; it stays empty if building the cursors throws, and SetStyle then
        /// sets no symbol.
        /// </summary>
        private readonly List<KeyValuePair<double, Bitmap>> _cursors = new Dictionary<double, Bitmap>().ToList();
        private readonly IPositionProvider _positionProvider;

        public double CurrentLat { get; set; }
        public double CurrentLon { get; set; }

        public CursorRenderer(ILayer layer, IPositionProvider positionProvider)
            : base(layer, "cursorrenderer")
        {   
            _positionProvider = positionProvider;
            try
            {
                _cursors = CreateCursors(Maps.Resources.crosshair).OrderBy(x=>x.Key).ToList();
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Keys 0 through 14, each holding the crosshair recolored with ColorMap's color for that
        /// distance.
        /// </summary>
        private Dictionary<double, Bitmap> CreateCursors(Bitmap bitmap)
        {
            var cursors = new Dictionary<double, Bitmap>();
            for (int i = 0; i < 15; i++)
            {
                var distance = i;
                var c = ColorMap.GetColorForDistance(distance);
                var cursor = ColorizeCursor(bitmap, c);
                cursors.Add(distance, cursor);
            }
            return cursors;
        }
        private Bitmap ColorizeCursor(Bitmap original, Color color)
        {
            // Other pixel formats are returned as is, because the colorizer assumes 4 bytes per
            // pixel with alpha in the fourth.
            if (original.PixelFormat != PixelFormat.Format32bppArgb)
                return original;

                    var colorized = new Bitmap(original.Width, original.Height, original.PixelFormat);

            var originalData = original.LockBits(new Rectangle(0, 0, original.Width, original.Height), ImageLockMode.ReadOnly, original.PixelFormat);
            // The nested finally blocks unlock both bitmaps even if the copy throws.
            try
            {
                var colorizedData = colorized.LockBits(new Rectangle(0, 0, original.Width, original.Height), ImageLockMode.WriteOnly, original.PixelFormat);
                try
                {
                    ColorizeData(originalData, colorizedData, color);
                }
                finally
                {
                    colorized.UnlockBits(colorizedData);
                }

            }
            finally
            {
                original.UnlockBits(originalData);
            }
            return colorized;
        }
        /// <summary>
        /// Keeps each pixel's alpha and overwrites blue, green and red with the target color, so
        /// the crosshair's shape and soft edges survive in one tint. For pure red, a pixel stored
        /// as B10 G20 R30 A128 becomes B0 G0 R255 A128. Row starts come from Stride because rows
        /// can be padded beyond Width times 4.
        /// </summary>
        unsafe private void ColorizeData(BitmapData originalData, BitmapData colorizedData, Color color)
        {
            for (int y = 0; y < originalData.Height; ++y)
            {
                byte* originalRow = (byte*)originalData.Scan0 + (y * originalData.Stride);
                byte* colorizedRow = (byte*)colorizedData.Scan0 + (y * colorizedData.Stride);
                for (int x = 0; x < originalData.Width; ++x)
                {
                    var a = originalRow[3];
                    
                    // Blue
                    colorizedRow[0] = color.B;
                    // Green
                    colorizedRow[1] = color.G;
                    // Red
                    colorizedRow[2] = color.R;
                    // Alpha
                    colorizedRow[3] = a;

                    originalRow += 4;
                    colorizedRow += 4;
                }
            }
        }
        /// <summary>
        /// Acts only when the layer already has a style, and replaces it with a fresh one each
        /// time. A symbol is set only when the layer holds exactly one point feature.
        /// </summary>
        public override void SetStyle(VectorLayer vlayer)
        {

            if (vlayer.Style != null)
            {
                vlayer.Enabled = Visible;
                vlayer.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                //default  style
                vlayer.Style = new VectorStyle();
                vlayer.Style.Enabled = Visible;

                if (_cursors.Count > 0)
                {
                    if (Layer.FeatureCollection.Features.Count == 1)
                    {
                        var p = Layer.FeatureCollection.Features[0].Geometry as IPoint;
                        if (p != null)
                        {
                            var distance = Core.Utils.Gis.Calculations.GetDistance(p.Y, p.X, this._positionProvider.CurrentPosition.CurrentLat, this._positionProvider.CurrentPosition.CurrentLon);
                            // Chooses the nearest key, so distances past 14 take the last cursor.
                            // A tie such as 2.5 goes to key 2, because OrderBy keeps the ascending
                            // list order.
                            vlayer.Style.Symbol = this._cursors.OrderBy(x => Math.Abs(distance - x.Key)).First().Value;
                        }
                    }
                }
            }
        }
        public void CursorMoved(double lat,double lon)
        {


            CurrentLat = lat;
            CurrentLon = lon;

            Layer.FeatureCollection.Features.Clear();
            // X is longitude and Y is latitude, which is how SetStyle reads the point back. Z is
            // the provider's altitude minus its camera height.
            Geometry point1 = new NetTopologySuite.Geometries.Point(lon, lat, this._positionProvider.CurrentPosition.CurrentAlt - this._positionProvider.CurrentPosition.CameraHeight);
            Feature feat = new Feature(point1, null);
            Layer.FeatureCollection.Features.Add(feat);

            if (CursorPositionChanged != null)
            {
                CursorPositionChanged(this, lat, lon);
            }
            Layer.Invalidate();
        }
        /// <summary>
        /// The cursor never returns features for a click.
        /// </summary>
        public override List<ILayerFeature> CheckGeometryClicked(Envelope box)
        {
            return new List<ILayerFeature>();
        }

        public override void Dispose()
        {
            base.Dispose();
            foreach (var bmp in _cursors.Select(x=>x.Value))
            {
                bmp.Dispose();
            }
            _cursors.Clear();
        }
    }
}
