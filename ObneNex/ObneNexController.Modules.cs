/*
 * Drives the module toolbar and the infrared color-map tools of the controller. updateColorValues
 * pushes the color range to the color-map toolbar and to the 3D view's shader, then renders the
 * view off screen into _snapShot. When asked, it renders again with the layer renderers hidden and
 * decodes a 16-bit value per pixel from the green and red channels; the result feeds a histogram
 * and a center-line profile back to the toolbar. IrSnapShot copies _snapShot and draws a legend
 * for the selected color table. InitModulesToolBar wires each toolbar toggle to a handler that
 * shows or hides a visualizer, tool strip, renderer or window, while the remaining methods open an
 * external render window through the image workflow and pick a recording file from clicked map
 * features.
 */
using ObneNex.Interfaces;
using ObneNex.Interfaces.Tools;
using Core.Controllers.AlsaLia;
using Core.Displays.Interfaces;
using Core.Layers.Interfaces;
using Core.Maps.Interfaces;
using Core.Maps.SMap;
using Core.Models.Interfaces;
using Core.Models.Types;
using Core.Utils.Gis;
using Core.Utils.Types;
using Core.Utils.UserControls;
using Core.Utils.GenericHelpForms;
using Core.Utils.Annotation;
using Core.Utils.MeshGenerators;
using Core.Utils.ViewDirectionControl;
using Core.Views.Interfaces;
using Core.Visualizers.Interfaces;
using Core.Visualizers.OrthoProjection;
using ObneNex;
using NetTopologySuite.Features;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using OpenTK;
using Telviren.SDK;
using WorkFlow.Interfaces;
using Core.Utils.InstalledPrograms;
using Core.Utils.Sessions.XML;
using Core.Views.OpenGL;
using Core.Views.OpenGL.LayerRenderers;
using log4net;
using WorkFlow.Operators.Interfaces;
using BaseApplication;
using Telviren.DataHandling.Interfaces;

namespace ObneNex
{
    using PixelFormat = System.Drawing.Imaging.PixelFormat;

    public partial class ObneNexController : AlsaLia, IObneNexController
    {
        /// <summary>
        /// Returns a new bitmap with a color legend drawn on it and leaves _snapShot unchanged; it
        /// reads _snapShot, which updateColorValues fills. The legend strip is 36 pixels wide,
        /// starts 72 pixels from the right edge and keeps 36 pixels from top and bottom. Because
        /// the top and bottom margins are equal, rect covers the same area after the vertical flip,
        /// so labels drawn after the flip can reuse rect and come out unmirrored.
        /// </summary>
        private Bitmap IrSnapShot
        {
            get
            {
                var selectedTableIndex = _colorMapToolBar.GetSelectedIndex();
                var bmp = (Bitmap)_snapShot.Clone();
                var gr = Graphics.FromImage(bmp);
                const int border = 36;
                const int marginY = border;
                var colorBarHeight = _snapShot.Height - (2 * marginY);
                const int marginX = border;
                // factor maps each of the colorBarHeight rows onto one of 256 table entries; for a
                // 600-pixel-high snapshot the bar is 528 rows and factor is about 0.485, so row
                // 100 uses entry 48.
                var factor = 256f / colorBarHeight;
                var rect = new Rectangle(_snapShot.Width - 2 * border, marginY, marginX, colorBarHeight);
                // The last two table indices get no legend; only the vertical flip that every
                // branch applies is done.
                if (selectedTableIndex == _colorTables.Count - 1 || selectedTableIndex == _colorTables.Count - 2)
                {
                    // Rotate180FlipX mirrors the image top to bottom, the same flip the other
                    // branches apply.
                    bmp.RotateFlip(RotateFlipType.Rotate180FlipX);
                }
                else if (selectedTableIndex == _colorTables.Count)
                {
                    // An index equal to the table count is the custom mode with six bands; a
                    // 528-row bar gives yUnit 88, and when the height is not a multiple of 6 the
                    // leftover rows at the end of the bar stay unpainted.
                    var yUnit = (int)(rect.Height / 6.0);

                    for (int i = 0; i < 6; i++)
                    {
                        // Element 2 of each ColorRanges entry is read as an ARGB color for that
                        // band.
                        var color = Color.FromArgb(_colorMapToolBar.Settings.ColorRanges[i][2]);
                        var brush = new SolidBrush(color);
                        var tempRect = new Rectangle(rect.Left, rect.Top + i * yUnit, rect.Width, yUnit);
                        gr.FillRectangle(brush, tempRect);
                        gr.DrawRectangle(Pens.White, tempRect);
                    }

                    // After this flip band i sits i bands up from the bottom of the bar, which is
                    // why the labels below are placed upward from rect.Bottom.
                    bmp.RotateFlip(RotateFlipType.Rotate180FlipX);

                    for (int i = 0; i < 6; i++)
                    {
                        var maxStr = Temp2String(_colorMapToolBar.ConvertUnits(_colorMapToolBar.Settings.ColorRanges[i][0]));
                        var minStr = Temp2String(_colorMapToolBar.ConvertUnits(_colorMapToolBar.Settings.ColorRanges[i][1]));
                        // Bands whose two bounds format to the same text get no labels.
                        if (minStr != maxStr)
                        {
                            var font = new Font("Arial", 16f);
                            var size = new SizeF();
                            size = gr.MeasureString(minStr, font);
                            // Element 1 of the entry is written at the top edge of band i and
                            // element 0 ends at its bottom edge; each is right-aligned against the
                            // bar on a black box so it stays readable over the image.
                            var pt = new PointF(rect.Left - size.Width, rect.Bottom - yUnit - (i * yUnit));
                            gr.FillRectangle(Brushes.Black, pt.X, pt.Y, size.Width, size.Height);
                            gr.DrawString(minStr, font, Brushes.White, pt);
                            size = gr.MeasureString(maxStr, font);
                            pt = new PointF(rect.Left - size.Width, rect.Bottom - (i * yUnit) - size.Height);
                            gr.FillRectangle(Brushes.Black, pt.X, pt.Y, size.Width, size.Height);
                            gr.DrawString(maxStr, font, Brushes.White, pt);
                        }
                    }
                }
                else
                {
                    // Each pass fills from row i down to the bar's bottom, so later passes
                    // overwrite earlier ones and row i ends up holding table entry (int)(i *
                    // factor); Colours stores entries as consecutive R, G, B triples, hence the
                    // index times 3.
                    for (int i = 0; i < colorBarHeight; i++)
                    {
                        var color = Color.FromArgb((int)_colorTables[selectedTableIndex].Colours[(int)(i * factor) * 3], (int)_colorTables[selectedTableIndex].Colours[(int)(i * factor) * 3 + 1],
                            (int)_colorTables[selectedTableIndex].Colours[(int)(i * factor) * 3 + 2]);
                        var brush = new SolidBrush(color);
                        gr.FillRectangle(brush, new Rectangle(_snapShot.Width - 2 * border, marginY + i, marginX, colorBarHeight - i));
                    }
                    gr.DrawRectangle(Pens.White, rect);

                    // The flip puts entry 0 at the bottom of the bar, next to the minimum label.
                    bmp.RotateFlip(RotateFlipType.Rotate180FlipX);

                    // Range limits pass through ConvertUnits before Temp2String formats them, as
                    // in the custom branch.
                    var min = _colorMapToolBar.ConvertUnits(_colorMapToolBar.GetRangeMinimum());
                    var max = _colorMapToolBar.ConvertUnits(_colorMapToolBar.GetRangeMaximum());
                    var minStr = Temp2String(min);
                    var maxStr = Temp2String(max);
                    var defaultFont = new Font("Arial", 16f);
                    var size = new SizeF();
                    size = gr.MeasureString(maxStr, defaultFont);
                    // The maximum sits flush with the bar top and the minimum flush with its
                    // bottom, both to the left of the bar.
                    var pt = new PointF(rect.Left - size.Width, rect.Top);
                    gr.FillRectangle(Brushes.Black, pt.X, pt.Y, size.Width, size.Height);
                    gr.DrawString(maxStr, defaultFont, Brushes.White, pt);
                    size = gr.MeasureString(minStr, defaultFont);
                    pt = new PointF(rect.Left - size.Width, rect.Bottom - size.Height);
                    gr.FillRectangle(Brushes.Black, pt.X, pt.Y, size.Width, size.Height);
                    gr.DrawString(minStr, defaultFont, Brushes.White, pt);
                    defaultFont = new Font("Arial", 10f);
                    // Intermediate ticks are at tenths of the range for i from 1 to 8, each
                    // vertically centred on its tenth (i * rect.Height / 10 is integer
                    // arithmetic); with min 20 and max 40 the step is 2 and the labels read 22
                    // through 36, while the 9/10 position gets no label.
                    var step = (max - min) / 10.0;
                    for (int i = 1; i < 9; ++i)
                    {
                        var str = Temp2String(min + i * step);
                        size = gr.MeasureString(str, defaultFont);
                        pt = new PointF(rect.Left - size.Width, rect.Bottom - size.Height / 2 - i * rect.Height / 10);
                        gr.FillRectangle(Brushes.Black, pt.X, pt.Y, size.Width, size.Height);
                        gr.DrawString(str, defaultFont, Brushes.White, pt);
                    }
                }
                return bmp;
            }
        }
        /// <summary>
        /// Maps an integer range value to the shader scale by dividing by 655, so 6550 becomes
        /// 10.0.
        /// </summary>
        private float toNormalizedValue(int value)
        {
            return value / 655.0f;
        }
        /// <summary>
        /// Inverse of toNormalizedValue, truncating toward zero: 1.5 gives 982 rather than 982.5.
        /// </summary>
        private int fromNormalizedValue(float value)
        {
            return (int)(value * 655);
        }
        /// <summary>
        /// May be called from any thread; off the toolbar's thread it queues itself with
        /// BeginInvoke and returns at once, so the work below always runs on the toolbar's thread.
        /// updateHistogram asks for the extra value render and histogram rebuild, which are skipped
        /// while playback is running.
        /// </summary>
        private void updateColorValues(bool updateHistogram)
        {
            if (_colorMapToolBar.InvokeRequired)
            {
                _colorMapToolBar.BeginInvoke((Action)(() => updateColorValues(updateHistogram)));
                return;
            }

            // Custom mode, where the index equals the table count, keeps its own range in
            // _customMin/_customMax; the other tables share _colorMin/_colorMax.
            bool customMode = _colorMapToolBar.GetSelectedIndex() == _colorTables.Count;
            int colorValue = fromNormalizedValue(customMode ? _customMin : _colorMin);
            int colorMax = fromNormalizedValue(customMode ? _customMax : _colorMax);
            _colorMapToolBar.SetRangeMinimum(colorValue);
            _colorMapToolBar.SetRangeMaximum(colorMax);
            // The shader receives the range read back from the toolbar after setting it, not the
            // values just computed.
            _display.View3D.SetRenderParameters("colorMin", toNormalizedValue(_colorMapToolBar.GetRangeMinimum()));
            _display.View3D.SetRenderParameters("colorMax", toNormalizedValue(_colorMapToolBar.GetRangeMaximum()));
            _display.View3D.RenderDisplay();
            // For the last two tables the histogram and profile are reset to all-zero arrays and
            // no snapshot is taken; this reads _bmp.Width, so _bmp has to exist from an earlier
            // value render.
            if (_colorMapToolBar.GetSelectedIndex() == _colorTables.Count - 1 || _colorMapToolBar.GetSelectedIndex() == _colorTables.Count - 2)
            {
                var histogramData = new uint[65535];
                _colorMapToolBar.SetHistogramData(ref histogramData);
                var measurementData = new ushort[_bmp.Width];
                _colorMapToolBar.SetMeasurementData(ref measurementData);
                return;
            }
            var offscreenSize = _display.View3D.Size;
            // The off-screen size is rounded down to a multiple of 8 by clearing the low three
            // bits, e.g. 1023 x 767 becomes 1016 x 760; _factorW and _factorH keep the ratio back
            // to the on-screen size, here 1023/1016.
            offscreenSize.Height = (offscreenSize.Height >> 3) << 3;
            offscreenSize.Width = (offscreenSize.Width >> 3) << 3;

            _factorW = (float)_display.View3D.Size.Width / offscreenSize.Width;
            _factorH = (float)_display.View3D.Size.Height / offscreenSize.Height;

            // This normal render becomes _snapShot, the base image for IrSnapShot; a null result
            // leaves the previous snapshot in place.
            var renderResult = _display.View3D.OffScreenRender(offscreenSize);
            if (renderResult != null)
                _snapShot = renderResult.ScreenShot;
            if (updateHistogram && IsNotPlaying)
            {
                // The renderer collection stays locked across hide, render and restore, so the
                // visibilities saved by index in _layerVisibilities line up with the same
                // renderers when they are restored.
                using (var renderers = _mediator.LayerRendererManager.Get(_rendererProvider))
                {
                    // The second render uses a value shader with all renderers in the collection
                    // hidden, and _shaderId is set back afterwards.
                    _display.View3D.SetShader(_colorMapToolBar.GetSelectedIndex() == _colorTables.Count - 2 ? "RawValues" : "IrValues");
                    _layerVisibilities.Clear();
                    for (int i = 0; i < renderers.Renderers.Count(); ++i)
                    {
                        _layerVisibilities.Add(renderers.Renderers.ElementAt(i).Visible);
                        renderers.Renderers.ElementAt(i).Visible = false;
                    }

                    renderResult = _display.View3D.OffScreenRender(offscreenSize);

                    for (int i = 0; i < renderers.Renderers.Count(); ++i)
                    {
                        renderers.Renderers.ElementAt(i).Visible = _layerVisibilities[i];
                    }

                    _display.View3D.SetShader(_shaderId);
                }

                if (renderResult != null)
                {
                    // Flipped vertically before decoding, like the legend image in IrSnapShot.
                    renderResult.ScreenShot.RotateFlip(RotateFlipType.Rotate180FlipX);
                    _bmp = renderResult.ScreenShot;
                    var rect = new Rectangle(0, 0, _bmp.Width, _bmp.Height);
                    // Format24bppRgb stores each pixel as blue, green, red in memory, so offset +1
                    // is green and +2 is red; the pixels are copied out and the bitmap unlocked
                    // before any parsing.
                    var bmpData = _bmp.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
                    var ptr = bmpData.Scan0;
                    var bytes = bmpData.Stride * _bmp.Height;
                    var rgbValues = new byte[bytes];
                    var lowBytes = new byte[bytes / 3];
                    var highBytes = new byte[bytes / 3];
                    Marshal.Copy(ptr, rgbValues, 0, bytes);     //asume that thre is no data value on first channel

                    _bmp.UnlockBits(bmpData);

                    int j = 0;
                    int stride = bmpData.Stride;
                    // Rows are addressed through stride to skip row padding, and j packs pixels
                    // row by row, so pixel (row, col) lands at row * Width + col, the layout the
                    // profile code below indexes; the byte arrays, sized bytes / 3, cover width *
                    // height because stride is at least 3 * width.
                    for (int row = 0; row < bmpData.Height; row++)
                    {
                        for (int col = 0; col < bmpData.Width; col++)
                        {
                            highBytes[j] = rgbValues[row * stride + col * 3 + 1];
                            lowBytes[j++] = rgbValues[row * stride + col * 3 + 2];
                        }
                    }

                    var histogramData = new uint[65535];
                    // The extremes start at opposite ends of the 16-bit range before scanning.
                    _min = 65534;
                    _max = 1;
                    int hMax = 1;
                    for (int i = 0; i < bytes / 3; ++i)
                    {
                        // The 16-bit value is green * 256 + red, in hundredths: green 12 and red
                        // 34 give 3106, which the axes below treat as about 31 after dividing by
                        // 100.
                        var value = Convert.ToUInt16(highBytes[i] * 256 + lowBytes[i]);
                        // Only values strictly between the toolbar's total minimum and maximum,
                        // each scaled by 100, enter the histogram.
                        if (value > _colorMapToolBar.GetTotalMinimum() * 100 && value < _colorMapToolBar.GetTotalMaximum() * 100)
                        {
                            if (histogramData[value] > 0)
                            {
                                ++histogramData[value];
                                if (histogramData[value] > hMax)
                                    hMax = (int)histogramData[value];
                                if (value < _min)
                                    _min = value;
                                if (value > _max)
                                    _max = value;
                            }
                            else
                                histogramData[value] = 1;
                        }
                    }

                    // The histogram x limits and the shader's backMin/backMax are the observed
                    // extremes divided by 100 and widened by 2 on each side; hMax sets the y
                    // limit.
                    _colorMapToolBar.SetHistogramXAxisLimits(_min / 100 - 2, _max / 100 + 2);
                    _colorMapToolBar.SetHistogramYAxisLimits(0, hMax);
                    _colorMapToolBar.SetHistogramData(ref histogramData);
                    _display.View3D.SetRenderParameters("backMin", toNormalizedValue(_min / 100 - 2));
                    _display.View3D.SetRenderParameters("backMax", toNormalizedValue(_max / 100 + 2));


                    // The profile samples the middle row when _horizontal is set and the middle
                    // column otherwise, but only in SINGLE_CAM render mode; in other modes it
                    // stays all zero while its axes are still updated.
                    var measurementData = new ushort[_bmp.Width];
                    var minimum = 65535;
                    hMax = 0;
                    var validDataLimit = _horizontal ? _bmp.Width : _bmp.Height;
                    if (_display.View3D.GetCurrentRenderMode() == RenderMode.SINGLE_CAM)
                    {
                        for (int i = 0; i < validDataLimit; ++i)
                        {
                            ushort value;
                            if (_horizontal)
                            {
                                value = Convert.ToUInt16(highBytes[i + (_bmp.Height / 2) * _bmp.Width] * 256 + lowBytes[i + (_bmp.Height / 2) * _bmp.Width]);
                            }
                            else
                                value = Convert.ToUInt16(highBytes[i * _bmp.Width + (_bmp.Width / 2)] * 256 + lowBytes[i * _bmp.Width + (_bmp.Width / 2)]);

                            // Zero and values from 65534 up count as no data and leave the entry
                            // at 0.
                            if (value > 0 && value < 65534)
                            {
                                measurementData[i] = value;
                                if (value > hMax)
                                    hMax = value;
                                if (value < minimum)
                                    minimum = value;
                            }
                        }
                    }
                    _colorMapToolBar.SetMeasurementXAxisLimits(0, validDataLimit);
                    // Y limits are the profile extremes scaled back by 100 and rounded with
                    // Convert.ToInt32, e.g. 3106 gives 31; with no valid sample they stay at 655
                    // and 0.
                    _colorMapToolBar.SetMeasurementYAxisLimits(Convert.ToInt32(minimum / 100.0), Convert.ToInt32(hMax / 100.0));
                    _colorMapToolBar.SetMeasurementData(ref measurementData);
                }
            }
        }

        /// <summary>
        /// Builds the modules tool strip, registers it as ToolBarsManager.ModulesToolBar, shows it
        /// and subscribes one handler per toggle; every handler receives the new on/off state in
        /// Active.
        /// </summary>
        public void InitModulesToolBar()
        {
            var stripController = new ModulesToolStrip(VisualizersManager, _display, this, License);
            ToolBarsManager.ModulesToolBar = stripController.ToolStrip;
            Display.ShowToolStrip(ToolBarsManager.ModulesToolBar, 1);

            stripController.EditLayerActiveChanged += modules_EditLayerActiveChanged;
            stripController.CompassActiveChanged += modules_CompassActiveChanged;
            stripController.AxisActiveChanged += modules_AxisActiveChanged;
            stripController.LayerManagerActiveChanged += modules_LayerManagerActiveChanged;
            stripController.TravelPathDesignerChanged += modules_TravelPathDesignerChanged;
            stripController.MultiClickActiveChanged += modules_MultiClickActiveChanged;
            stripController.ColorMapActiveChanged += modules_ColorMapActiveChanged;
            stripController.ImmersiveSceneActiveChanged += modules_ImmersiveSceneActiveChanged;
            stripController.AnnotationActiveChanged += modules_AnnotationActiveChanged;
            stripController.SurfaceActiveChanged += modules_SurfaceActiveChanged;
            stripController.LayerScriptsChanged += modules_LayerScriptsChanged;
            stripController.OrthoProjectionActiveChanged += modules_OrthoProjectionActiveChanged;
            stripController.GridPositioningChanged += modules_GridProjectionActiveChanged;
            stripController.SensoryDataViewerActiveChanged += modules_SensoryDataViewerActiveChanged;
            stripController.RenderFeatures3DChanged += modules_RenderFeatures3DChanged;
            stripController.VariableHeightChanged += modules_VariableHeightChanged;
        }

        private void modules_VariableHeightChanged(object sender, ModuleActiveChangedEventArgs e)
        {
            SetVariableHeight(e.Active);
        }

        void modules_RenderFeatures3DChanged(object sender, ModuleActiveChangedEventArgs e)
        {
            RenderSelectedFeaturesInSimpleFeatureRenderer();
        }

        /// <summary>
        /// Each visualizer toggle calls ShowHideVisualizer with the control type and a name string;
        /// any exception is written to the console and swallowed, so a failing visualizer does not
        /// propagate out of the handler.
        /// </summary>
        private void modules_SensoryDataViewerActiveChanged(object sender, ModuleActiveChangedEventArgs e)
        {
            try
            {
                VisualizersManager.ShowHideVisualizer(typeof(Core.Visualizers.SensorData.SensorDataControl), "Telviren.MoviePlayer.Core", e.Active);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private void modules_SurfaceActiveChanged(object sender, ModuleActiveChangedEventArgs e)
        {
            try
            {
                VisualizersManager.ShowHideVisualizer(typeof(Core.Visualizers.SurfaceMeasurement.SurfaceMeasurementControl), "Telviren.MoviePlayer.Core", e.Active);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }


            // The surface tool strip follows the toggle even when the visualizer call above
            // failed.
            if (e.Active)
                Display.ShowToolStrip(ToolBarsManager.SurfaceModuleToolBar, 1);
            else
                Display.HideToolStrip(ToolBarsManager.SurfaceModuleToolBar);
        }

        private void modules_GridProjectionActiveChanged(object sender, ModuleActiveChangedEventArgs e)
        {
            try
            {
                VisualizersManager.ShowHideVisualizer(typeof(Core.Visualizers.GridPositionings.GridProjectioningControl), "Telviren.MoviePlayer.Core", e.Active);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private void modules_OrthoProjectionActiveChanged(object sender, ModuleActiveChangedEventArgs e)
        {
            try
            {
                VisualizersManager.ShowHideVisualizer(typeof(Core.Visualizers.OrthoProjection.OrthoProjectionControl), "Telviren.MoviePlayer.Core", e.Active);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private void modules_LayerScriptsChanged(object sender, ModuleActiveChangedEventArgs e)
        {
            try
            {

                VisualizersManager.ShowHideVisualizer(typeof(Core.Visualizer.LayerScripts.LayerScriptControl), "Telviren.MoviePlayer.Annotations", e.Active);

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private void modules_AnnotationActiveChanged(object sender, ModuleActiveChangedEventArgs e)
        {
            try
            {
                VisualizersManager.ShowHideVisualizer(typeof(Core.Visualizers.Annotations.AnnotationControl), "Telviren.MoviePlayer.Annotations", e.Active);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private void modules_ImmersiveSceneActiveChanged(object sender, ModuleActiveChangedEventArgs e)
        {
            SetCameraConfigControl(e.Active);
        }

        private void modules_ColorMapActiveChanged(object sender, ModuleActiveChangedEventArgs e)
        {
            SetColorMapWindow(e.Active);
        }

        private void modules_MultiClickActiveChanged(object sender, ModuleActiveChangedEventArgs args)
        {
            try
            {
                VisualizersManager.ShowHideVisualizer(typeof(Core.Visualizers.NClickMeasurement.NClickMeasurement), "Telviren.MoviePlayer.Annotations", args.Active);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

        }

        private void modules_TravelPathDesignerChanged(object sender, ModuleActiveChangedEventArgs args)
        {
            try
            {
                // GPSPathDesigner is a shared instance: switching on opens it with the mediator
                // and the main form, switching off closes it.
                if (args.Active)
                {
                    GPSPathDesigner tpd = GPSPathDesigner.Instance;
                    tpd.Open(_mediator,_mainform);
                }
                else
                {
                    GPSPathDesigner tpd = GPSPathDesigner.Instance;
                    tpd.Close();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private void modules_LayerManagerActiveChanged(object sender, ModuleActiveChangedEventArgs args)
        {
            try
            {
                VisualizersManager.ShowHideVisualizer(typeof(Core.Visualizers.LayerManager.LayerManagerControl), "Telviren.MoviePlayer.LayerManager", args.Active);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

        }

        private void modules_AxisActiveChanged(object sender, ModuleActiveChangedEventArgs args)
        {
            try
            {
                // The renderer collection is locked only inside the using block; the first
                // AxisLayerRenderer found is shown or hidden to match the toggle, and any
                // exception goes to the console.
                using (ILockedLayerRendererCollection renderer = ((ICanRenderLayers)Display).RendererProvider.Get())
                {
                    var renderers = renderer.Renderers.OfType<AxisLayerRenderer>();
                    var axis_renderer = renderers.FirstOrDefault();
                    axis_renderer.Visible = args.Active;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }


        }

        private void modules_CompassActiveChanged(object sender, ModuleActiveChangedEventArgs args)
        {
            try
            {
                // Same pattern as the axis toggle, applied to the first CompassLayerRenderer.
                using (ILockedLayerRendererCollection renderer = ((ICanRenderLayers)Display).RendererProvider.Get())
                {
                    var renderers = renderer.Renderers.OfType<CompassLayerRenderer>();
                    CompassLayerRenderer compass = renderers.FirstOrDefault() as CompassLayerRenderer;
                    compass.Visible = args.Active;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// The edit-layer toggle shows or hides the annotations tool strip.
        /// </summary>
        void modules_EditLayerActiveChanged(object sender, ModuleActiveChangedEventArgs args)
        {
            if (args.Active)
                Display.ShowToolStrip(ToolBarsManager.AnnotationsToolBar, 1);
            else
                Display.HideToolStrip(ToolBarsManager.AnnotationsToolBar);
        }
        /// <summary>
        /// Created when external rendering is enabled and closed when it is disabled; the field
        /// still references the window after it is closed.
        /// </summary>
        private ExternalRenderWindow _externalWindow;

        /// <summary>
        /// Wraps ConfigureSetExternalWindow, shows a warning box on failure and returns the result
        /// either way.
        /// </summary>
        public bool SetExternalWindow(bool enable)
        {
            var success = ConfigureSetExternalWindow(enable);
            if (!success)
                MessageBox.Show("Failed: External-Window-Rendering", "ObneNex", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return success;
        }

        /// <summary>
        /// Merges ExternalWindow.xml from the configuration folder into the image workflow or
        /// removes it again. It returns false without changing anything when there is no workflow
        /// or the file does not exist.
        /// </summary>
        private bool ConfigureSetExternalWindow(bool enable)
        {
            IWorkFlow workFlow = ImageDataWorkflow;
            string config = Core.Controllers.AlsaLia.Configuration.ConfigurationHelper.GetAbsoluteConfigurationPath("ExternalWindow.xml");

            if (workFlow == null)
            {
                Console.WriteLine("WorkFlow was null @ ExternalWindow Control");
                return false;
            }
            if (!File.Exists(config))
            {
                Console.WriteLine("Config file {0} was not found @ ExternalWindow Control", config);
                return false;
            }

            // Enabling connects the merged operator named ExternalWindow to
            // _cameraServerConfiguration and the operator named ExternalView to a new window owned
            // by the main form; any exception here returns false, even if the merge has already
            // happened.
            if (enable)
            {
                try
                {
                    WorkFlow.Utils.WorkFlowModifier.WorkFlowModifier.MergeWorkFlow(workFlow, config);
                    var operatorModification = WorkFlow.Utils.WorkFlowModifier.WorkFlowModifier.GetOperatorBy<IHasCameraServerConfiguration>(workFlow, "ExternalWindow");
                    ((IHasCameraServerConfiguration)operatorModification).Set<CameraServerConfiguration>(_cameraServerConfiguration);
                    // Its pictures are shown in a window of their own.
                    _externalWindow = new ExternalRenderWindow { Text = "External camera" };
                    ((IHasWorkFlowView)WorkFlow.Utils.WorkFlowModifier.WorkFlowModifier.GetOperatorBy<IHasWorkFlowView>(workFlow, "ExternalView")).Set<IWorkFlowView>(_externalWindow);
                    _externalWindow.Show(_mainform);
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
            {
                // Disabling removes what the file merged, then closes the window if one was
                // created.
                WorkFlow.Utils.WorkFlowModifier.WorkFlowModifier.RemoveWorkFlow(workFlow, config);
                if (_externalWindow != null)
                    _externalWindow.Close();
            }

            return true;
        }

        /// <summary>
        /// The enable argument is not read; each call opens a new builder form. _map is passed
        /// through as, so a map of any other type arrives as null.
        /// </summary>
        public void AddFDOConnection(bool enable)
        {
            var form = new Core.Utils.FDO.EasyBuilder.EasyBuilderForm() { Map = _map as SharpMapControl };
            form.Show();
        }

        /// <summary>
        /// Turns a click on project features into a session for one recording. It returns null when
        /// there are no usable features, the dialog is cancelled, the directory does not exist or
        /// the directory holds no matching file.
        /// </summary>
        public ObneNexSession TelvirenProjectGetRecording(TelvirenProjectFeatureClickEventArgs args)
        {
            // Only features that carry a Directory attribute are candidates.
            var shapefiles = args.Features.Where(x => x.Feature.Attributes.GetNames().Contains("Directory")).ToList();
            // Group by path in order to have only one entry per flight
            var groupedShapefiles = shapefiles.GroupBy(x => x.Feature.Attributes["Directory"]).ToList();
            // Retrieve the first element of each grouped recording
            var features = groupedShapefiles.Select(x => x.FirstOrDefault().Feature).ToList();            

            DirectoryInfo recordingInfo = null;
            ObneNexSession session = new ObneNexSession();
            // IgnoreLayers is set on every session this method returns.
            session.IgnoreLayers = true;
            if (features.Any())
            {
                // Select the recording that is wished
                var form = new SelectionDialog();
                form.AddOptions(features);
                form.DrawItems = TelvirenProjectDrawItems;
                if (form.ShowDialog() == DialogResult.OK)
                {
                    var selectedFeature = form.Selected<Feature>();
                    
                    recordingInfo = new DirectoryInfo(selectedFeature.Attributes["Directory"].ToString());

                    // The click point's Y becomes Latitude and its X becomes Longitude.
                    session.Latitude = args.ClickPoint.Y;
                    session.Longitude = args.ClickPoint.X;
                }
            }

            if (recordingInfo == null)
                return null;
            FileInfo fileInfo = null;
            if (recordingInfo.Exists)
            {
                // The first file with extension .hrs wins, otherwise the first .idx; Equals
                // compares case-sensitively, so .HRS or .IDX do not match.
                var files = recordingInfo.GetFiles("*.*");
                // Hrs should be choosen preferably
                var hrsFiles = from f in files
                               where f.Extension.Equals(".hrs")
                               select f;
                if (hrsFiles.Any())
                {
                    fileInfo = hrsFiles.FirstOrDefault();
                }
                else
                {
                    fileInfo = files.Where(f => f.Extension.Equals(".idx")).FirstOrDefault();
                }
            }
            if (fileInfo == null)
                return null;
            session.CurrentFile = fileInfo.FullName;
            return session;
        }
    }
}
