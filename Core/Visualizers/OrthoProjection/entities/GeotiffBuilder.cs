/*
 * Renders the current ortho view off screen, warps the captured quadrilateral into a rectangular
 * image, saves it as a TIFF in the output directory and tags it with the corner coordinates of the
 * given geometry. TryWriteTiff does nothing until an existing output directory, an ortho renderer
 * and an off-screen renderer have been set. SetSize gives the requested width, but it is not part
 * of that check. Writes and the configured-flag update share one lock, while the setters assign
 * their fields outside it.
 */
using Core.Views.OpenGL.LayerRenderers;
using GeoAPI.Geometries;
using Telviren.SDK.ComputerVision;
using Telviren.SDK.GIS;
using ObneNex.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace Core.Visualizers.OrthoProjection.entities
{
    public class GeotiffBuilder
    {
        private OrthoNormalization _orthoNormalization = new OrthoNormalization();
        private readonly object _lock = new object();
        private const string HORUSGEOTIFFNAME = "telviren_geotiff_";

        /// <summary>
        /// Recomputed by every setter. Exists is read only at that moment, so a directory removed
        /// later still counts as configured.
        /// </summary>
        private bool _isConfigured = false;

        private DirectoryInfo _output;
        private OrthoNormalizationRenderer _orthoRenderer;
        private ISupportOffScreenRendering _offscreenRenderer;
        private System.Drawing.Size _size;
        /// <summary>
        /// Keeps the value from SetSize, while _size is derived from it again on every write.
        /// </summary>
        private System.Drawing.Size _requestedSize;

        public GeotiffBuilder()
        {
        }

        private void UpdateIsConfigured()
        {
            lock (_lock)
            {
                _isConfigured = _output != null && _output.Exists && _orthoRenderer != null && _offscreenRenderer != null;
            }
        }

        public void SetSupportOffScreenRendering(ISupportOffScreenRendering renderer)
        {
            _offscreenRenderer = renderer;
            UpdateIsConfigured();
        }

        public void SetOrthoRenderer(OrthoNormalizationRenderer orthoRenderer)
        {
            _orthoRenderer = orthoRenderer;
            UpdateIsConfigured();
        }

        public void SetOutput(DirectoryInfo dir)
        {
            _output = dir;
            UpdateIsConfigured();
        }

        public void SetSize(System.Drawing.Size size)
        {
            _size = size;
            _requestedSize = size;
            UpdateIsConfigured();
        }

        /// <summary>
        /// Returns true only when a file was written and exists. A missing configuration, fewer
        /// than four screen points, or any exception gives false.
        /// </summary>
        public bool TryWriteTiff(Control ctrl, double width, double height, IGeometry geom, out FileInfo path)
        {
            path = null;
            try
            {
                lock (_lock)
                {
                    // After this check the image size is derived from the control's shape. With a
                    // requested width of 1000 and a control 800 wide and 450 high, the size is
                    // 1000x562 (integer division) and becomes 1000x560 after rounding. A taller
                    // control, 450x800, gives 562x1000 and then 560x1000. A zero-sized control
                    // causes a division error, so the method returns false.
                    if (!_isConfigured)
                        return false;

                    //StretchingSize according to Aspect Ratio
                    if (ctrl.Height > ctrl.Width)
                        _size = new System.Drawing.Size(_requestedSize.Width * ctrl.Width / ctrl.Height, _requestedSize.Width);
                    else
                        _size = new System.Drawing.Size(_requestedSize.Width, (_requestedSize.Width * ctrl.Height / ctrl.Width));

                    //Not making much sense, but to proceed I need to reduce the size
                    _size.Height = (_size.Height >> 3) << 3;
                    // Both sides are rounded down to a multiple of 8, for example 1000x563 becomes
                    // 1000x560. _size is overwritten here, but each call starts again from the
                    // size given to SetSize.
                    _size.Width = (_size.Width >> 3) << 3;

                    List<System.Drawing.Point> sc = null;
                    // The screen points are read after the first render, which has feature
                    // rendering on. The image comes from the second render, which has it off. The
                    // flag is set back on afterwards.
                    _orthoRenderer.FeatureRenderEnabled = true;
                    _offscreenRenderer.OffScreenRender(_size);
                    sc = _orthoRenderer.ScreenCoordinates;

                    _orthoRenderer.FeatureRenderEnabled = false;
                    var oRes = _offscreenRenderer.OffScreenRender(_size);
                    _orthoRenderer.FeatureRenderEnabled = true;

                    // With fewer than four screen points nothing is written and path stays null.
                    if (sc.Count >= 4)
                    {
                        // Screen y is turned around with _size.Height minus Y, and the points are
                        // passed in the order 3, 0, 2, 1. Tagging uses the same order for the
                        // geometry coordinates, so screen point i and geometry coordinate i must
                        // describe the same corner.
                        var bmp = _orthoNormalization.Normalize(oRes.ScreenShot, sc[3].X, _size.Height - sc[3].Y, sc[0].X, _size.Height - sc[0].Y, sc[2].X, _size.Height - sc[2].Y, sc[1].X, _size.Height - sc[1].Y, width, height);

                        var randname = HORUSGEOTIFFNAME + DateTime.Now.Ticks.ToString() + ".tif";
                        var fullpath = Path.Combine(_output.FullName, randname);

                        // Rotate180FlipX is the same as a vertical flip. The file is tagged after
                        // it has been saved and the bitmaps disposed.
                        bmp.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
                        bmp.Save(fullpath, System.Drawing.Imaging.ImageFormat.Tiff);

                        bmp.Dispose();
                        oRes.ScreenShot.Dispose();

                        //tagging geotiff.
                        GeoTiff.TagWithLonLat(fullpath,
                            geom.Coordinates[3].X,
                            geom.Coordinates[3].Y,
                            geom.Coordinates[0].X,
                            geom.Coordinates[0].Y,
                            geom.Coordinates[2].X,
                            geom.Coordinates[2].Y,
                            geom.Coordinates[1].X,
                            geom.Coordinates[1].Y);

                        path = new FileInfo(fullpath);
                    }
                }
            }
            catch (Exception)
            {                
                return false;
            }

            // Exists is checked on disk, so a write that left no file still returns false.
            if (path != null)
                return path.Exists;

            return false;
        }      

    }
}
