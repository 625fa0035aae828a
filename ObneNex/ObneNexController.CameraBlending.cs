/*
 * Handles the camera panel knobs for edge blending, cropping, mask opacity, colour and lens
 * distortion, and writes each change into every selected camera window of the loaded
 * configuration. Each change handler first adds the current configuration to
 * _cachedCameraServerConfiguration. It then updates the selected windows, pushes the new state to
 * the display view and re-renders. UpdateMask either loads a mask image that sits beside the
 * configuration file or draws a 256x256 greyscale mask. In that drawn mask, cropped borders are
 * black and blend borders fade linearly. The Init methods build the collapsible panels and seed
 * their knobs from the first camera window, and the Update panel methods copy one window's values
 * back into the knobs.
 */
namespace ObneNex
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Forms;

    using ObneNex.Interfaces;

    using Core.Controllers.AlsaLia;
    using Core.Displays.Interfaces;
    using Core.Models;
    using Core.Models.Types;
    using Core.Utils.FDO.EasyBuilder;
    using Core.Visualizers.Interfaces;
    using Core.Utils.UserControls;
    using Core.Views;
    using Core.Views.Interfaces;
    using Emgu.CV;
    using Emgu.CV.Structure;
    using Core.Utils.InstalledPrograms;
    using Core.Visualizers.OrthoProjection;
    using Core.Visualizers.LayerManager;

    public partial class ObneNexController : AlsaLia, IObneNexController
    {
        /// <summary>
        /// The label names the knob that moved, and only that blend side is written. The mask is
        /// still rebuilt and sent for every selected window. Nothing happens when no configuration
        /// is loaded or when the view does not implement ISupportBlending.
        /// </summary>
        private void blendingControls_ValueChanged(object sender, string label)
        {
            var blendingView = Display.View as ISupportBlending;
            if (_cameraServerConfiguration != null && blendingView != null)
            {
                // The configuration is added to the cache on every event, before any window is
                // changed, even when the label matches no case.
                _cachedCameraServerConfiguration.Add(_cameraServerConfiguration);

                var cws = GetSelectedCameraWindows();
                foreach (var cw in cws)
                {
                    // A label outside these cases leaves the window's values alone, but the mask
                    // is still recomputed and re-sent below.
                    switch (label)
                    {
                        case "blend left":
                            // UpdateMask reads the blend value as a percentage of the 256-pixel
                            // mask side, so 20 means a ramp about 51 pixels wide.
                            cw.BlendLeft = (double)_blendingControls.Values[label];
                            break;
                        case "blend right":
                            cw.BlendRight = (double)_blendingControls.Values[label];
                            break;
                        case "blend up":
                            cw.BlendUp = (double)_blendingControls.Values[label];
                            break;
                        case "blend down":
                            cw.BlendDown = (double)_blendingControls.Values[label];
                            break;
                    }
                    // UpdateMask must run before SetMask, because SetMask takes the pixel buffer
                    // of the mask that UpdateMask has just rebuilt or replaced.
                    UpdateMask(cw, this._cameraServerConfiguration);
                    // The view receives the raw greyscale buffer, keyed by the window's stream
                    // index and sized by the window's Width and Height.
                    blendingView.SetMask(cw.StreamIndex, cw.Mask.MIplImage.imageData, cw.Width, cw.Height);

                    // Rendering happens inside the loop, so the display redraws once per selected
                    // window.
                    Display.View.RenderDisplay();
                }
            }
        }
        /// <summary>
        /// Follows the same flow as the blend handler, but writes crop percentages. In UpdateMask
        /// those become fully black bands at the mask edges, and the blend ramps start inside them.
        /// </summary>
        private void croppingControls_ValueChanged(object sender, string label)
        {
            var blendingView = Display.View as ISupportBlending;
            if (_cameraServerConfiguration != null && blendingView != null)
            {
                _cachedCameraServerConfiguration.Add(_cameraServerConfiguration);

                var cws = GetSelectedCameraWindows();
                foreach (var cw in cws)
                {
                    switch (label)
                    {
                        case "crop left":
                            cw.CropLeft = (double)_croppingControls.Values[label];
                            break;
                        case "crop right":
                            cw.CropRight = (double)_croppingControls.Values[label];
                            break;
                        case "crop up":
                            cw.CropUp = (double)_croppingControls.Values[label];
                            break;
                        case "crop down":
                            cw.CropDown = (double)_croppingControls.Values[label];
                            break;
                    }
                    UpdateMask(cw, this._cameraServerConfiguration);
                    blendingView.SetMask(cw.StreamIndex, cw.Mask.MIplImage.imageData, cw.Width, cw.Height);

                    Display.View.RenderDisplay();
                }
            }
        }

        /// <summary>
        /// Only the "opacity" label changes a value. Any other label just rebuilds and re-sends
        /// each selected window's mask unchanged.
        /// </summary>
        private void maskIntensityControls_ValueChanged(object sender, string label)
        {
            var blendingView = Display.View as ISupportBlending;
            if (_cameraServerConfiguration != null && blendingView != null)
            {
                _cachedCameraServerConfiguration.Add(_cameraServerConfiguration);

                var cws = GetSelectedCameraWindows();
                foreach (var cw in cws)
                {
                    switch (label)
                    {
                        case "opacity":
                            // UpdateMask clamps this to 0..1 and scales it by 255, so 0.5 gives a
                            // peak mask level of 127.5.
                            cw.MaskIntensity = (double)_maskIntensityControls.Values[label];
                            break;
                    }
                    UpdateMask(cw, this._cameraServerConfiguration);
                    blendingView.SetMask(cw.StreamIndex, cw.Mask.MIplImage.imageData, cw.Width, cw.Height);

                    Display.View.RenderDisplay();
                }
            }
        }

        /// <summary>
        /// Works in two modes. If cw.URL names a file that exists in the configuration file's
        /// directory, that image becomes the mask as is, and crop, blend, opacity and flip are not
        /// applied. Otherwise a 256x256 mask is drawn from the window's crop and blend percentages
        /// and its opacity.
        /// </summary>
        public void UpdateMask(CameraWindow cw, CameraServerConfiguration conf)
        {
            // The URL is resolved against the folder that holds conf.FileLocation, so a name such
            // as mask.png is looked for next to the configuration file.
            if (!string.IsNullOrEmpty(cw.URL) && File.Exists(Path.Combine(new FileInfo(conf.FileLocation).DirectoryName, cw.URL)))
            {
                string pt2Image = Path.Combine(new FileInfo(conf.FileLocation).DirectoryName, cw.URL);
                // The loaded image replaces any earlier mask and keeps the file's own pixel size
                // rather than 256x256.
                cw.Mask = new Emgu.CV.Image<Gray, byte>(pt2Image);
            }
            else
            {
                // A mask that already exists is reused and fully overwritten below, so it is
                // allocated only the first time.
                if (cw.Mask == null)
                {
                    cw.Mask = new Emgu.CV.Image<Gray, byte>(256, 256, new Gray(255));
                }
                // Without an opacity value the mask peaks at full white.
                double maxVal = 255;
                if (cw.MaskIntensity != null)
                {
                    // The clamp keeps the peak within a byte: 1.4 gives 255, -0.2 gives 0, and 0.5
                    // gives 127.5.
                    maxVal = Math.Min(Math.Max((double)cw.MaskIntensity, 0), 1) * 255;
                }

                // Every pixel starts at the peak level, and the steps below only darken it.
                cw.Mask.SetValue(maxVal);

                // The b values are the crop edges in pixels, each a percentage of 256. For
                // example, CropLeft 10 gives bL = (int)25.6 = 25, and CropRight 10 gives bR = 256
                // - 25 = 231.
                int bL = (int)(256 * cw.CropLeft / 100.0);
                int bR = 256 - (int)(256 * cw.CropRight / 100.0);
                int bU = (int)(256 * cw.CropUp / 100.0);
                int bD = 256 - (int)(256 * cw.CropDown / 100.0);

                // The c values are where each blend ramp ends, measured inward from the crop edge.
                // BlendLeft 20 adds (int)51.2 = 51, so cL = 25 + 51 = 76. Blend values are read
                // with .Value, so a window with no blend value set throws here.
                int cL = bL + (int)(256 * cw.BlendLeft.Value / 100.0);
                int cR = bR - (int)(256 * cw.BlendRight.Value / 100.0);
                int cU = bU + (int)(256 * cw.BlendUp.Value / 100.0);
                int cD = bD - (int)(256 * cw.BlendDown.Value / 100.0);

                // SetZero only clears the current ROI, so each band sets its own rectangle and
                // then restores the saved ROI before the next step.
                System.Drawing.Rectangle originalROI = cw.Mask.ROI;

                // The left crop band is columns 0 to bL-1 over the full height. It is skipped when
                // the crop is zero, which would give an empty rectangle.
                if (bL > 0)
                {
                    System.Drawing.Rectangle blackROI = new System.Drawing.Rectangle(0, 0, bL, 256);
                    cw.Mask.ROI = blackROI;
                    cw.Mask.SetZero();
                    cw.Mask.ROI = originalROI;
                }

                // The right band runs from column bR to the edge, so with bR = 231 it is 25
                // columns wide.
                if (bR < 256)
                {
                    System.Drawing.Rectangle blackROI = new System.Drawing.Rectangle(bR, 0, 256 - bR, 256);
                    cw.Mask.ROI = blackROI;
                    cw.Mask.SetZero();
                    cw.Mask.ROI = originalROI;
                }

                // The top and bottom bands mirror the left and right ones, but span whole rows.
                if (bU > 0)
                {
                    System.Drawing.Rectangle blackROI = new System.Drawing.Rectangle(0, 0, 256, bU);
                    cw.Mask.ROI = blackROI;
                    cw.Mask.SetZero();
                    cw.Mask.ROI = originalROI;
                }

                if (bD < 256)
                {
                    System.Drawing.Rectangle blackROI = new System.Drawing.Rectangle(0, bD, 256, 256 - bD);
                    cw.Mask.ROI = blackROI;
                    cw.Mask.SetZero();
                    cw.Mask.ROI = originalROI;
                }

                // Only rows between the top and bottom crop edges are ramped, and cropped rows
                // stay black.
                double val = 0;
                for (int r = bU; r < bD; r++)
                {
                    // The left ramp rises from 0 at bL toward maxVal just before cL. With bL = 25,
                    // cL = 76 and maxVal 255, column 50 gets 255*25/51 = 125. When the blend is
                    // zero the loop is empty, so the divisor is never zero.
                    for (int c = bL; c < cL; c++)
                    {
                        val = (double)(maxVal * (c - bL) / ((double)cL - (double)bL));
                        cw.Mask[r, c] = new Gray(val);
                    }

                    // The right ramp mirrors the left one. Column cR gets maxVal, and the level
                    // falls toward 0 as it nears bR.
                    for (int c = cR; c < bR; c++)
                    {
                        val = maxVal - maxVal * (c - cR) / ((double)bR - (double)cR); ;
                        cw.Mask[r, c] = new Gray(val);
                    }

                    // The top ramp multiplies the level already in the pixel by (r-bU)/(cU-bU), so
                    // corners combine both ramps as a product. A pixel halfway through both the
                    // left and top ramps ends at about a quarter of maxVal.
                    if (r < cU)
                    {
                        for (int c = bL; c < bR; c++)
                        {
                            val = maxVal * ((double)r - (double)bU) / ((double)cU - (double)bU) * cw.Mask[r, c].Intensity / maxVal;
                            cw.Mask[r, c] = new Gray(val);
                        }
                    }

                    // The test is strict, so row cD keeps its level, and each later row is scaled
                    // by 1-(r-cD)/(bD-cD), which falls toward 0 at bD.
                    if (r > cD)
                    {
                        for (int c = bL; c < bR; c++)
                        {
                            val = maxVal * ((double)1 - ((double)r - (double)cD) / ((double)bD - (double)cD)) * cw.Mask[r, c].Intensity / maxVal;
                            cw.Mask[r, c] = new Gray(val);
                        }
                    }
                }
                // The flip runs after all the geometry, so crop up and down are applied to the
                // unflipped mask and then swap sides.
                if (cw.VerticalFlip)
                {
                    cw.Mask._Flip(Emgu.CV.CvEnum.FLIP.VERTICAL);
                }
            }

        }

        /// <summary>
        /// Returns a new 256x256 mask filled with 255, the same start image UpdateMask creates when
        /// a window has no mask.
        /// </summary>
        private Emgu.CV.Image<Gray, byte> CreateDefaultMask()
        {
            return new Emgu.CV.Image<Gray, byte>(256, 256, new Gray(255));
        }

        /// <summary>
        /// Loads an embedded bitmap from the assembly that holds ObneNexDisplay, scales it by the
        /// mask intensity when one is set, and returns it as greyscale. The temporary colour image
        /// and the bitmap are disposed, and the caller owns the returned image.
        /// </summary>
        private Emgu.CV.Image<Gray, byte> CreateAlphaMask(string resourceName, CameraWindow cw)
        {
            Assembly asm = Assembly.GetAssembly(typeof(ObneNexDisplay));

            using (Stream manifestResourceStream = asm.GetManifestResourceStream(resourceName))
            {
                System.Drawing.Bitmap bitmap = System.Drawing.Image.FromStream(manifestResourceStream) as System.Drawing.Bitmap;
                Image<Bgr, byte> ret = new Image<Bgr, byte>(bitmap);
                if (cw.MaskIntensity != null)
                {
                    // The opacity is not clamped here, unlike in UpdateMask, and it scales all
                    // three colour channels before the greyscale conversion.
                    ret = ret.Mul(cw.MaskIntensity.Value);
                }
                Image<Gray, byte> gray = ret.Convert<Gray, byte>();
                ret.Dispose();
                bitmap.Dispose();

                return gray;
            }
        }

        /// <summary>
        /// Exchanges the two integers through their references.
        /// </summary>
        private void Swap(ref int cropDown, ref int cropUp)
        {
            int tmp = cropDown;
            cropDown = cropUp;
            cropUp = tmp;
        }

        //colors

        private void UpdateColorPanel(CameraWindow cw)
        {
            //color adjustments
            if (!cw.UsesNewColorParameters())
            {
                // A window without the current colour parameters is first given neutral values, so
                // the .Value reads below have something to show.
                UpdateColorParameters(cw);
            }
            _colorRGBControls.SetValue("red", (decimal)cw.Red.Value);
            _colorRGBControls.SetValue("green", (decimal)cw.Green.Value);
            _colorRGBControls.SetValue("blue", (decimal)cw.Blue.Value);
            _colorHSVControls.SetValue("hue", (decimal)cw.Hue.Value);
            _colorHSVControls.SetValue("saturation", (decimal)cw.Saturation.Value);
            _colorHSVControls.SetValue("value", (decimal)cw.Value.Value);
            // Maps the 0..1 ColorMin fraction onto the bar's total range. With the 0..100 set up
            // in InitCameraColorPanel, ColorMin 0.25 gives 25. RangeChanged does the reverse.
            _rangeControlBar.RangeMinimum = (int)((cw.ColorMin * (double)(_rangeControlBar.TotalMaximum - _rangeControlBar.TotalMinimum)) + _rangeControlBar.TotalMinimum);
            _rangeControlBar.RangeMaximum = (int)((cw.ColorMax * (double)(_rangeControlBar.TotalMaximum - _rangeControlBar.TotalMinimum)) + _rangeControlBar.TotalMinimum);
        }
        /// <summary>
        /// Sets the neutral colour state on the window itself: the full 0..1 range and all six
        /// multipliers at 1.
        /// </summary>
        private void UpdateColorParameters(CameraWindow cw)
        {
            cw.ColorMin = 0;
            cw.ColorMax = 1;
            cw.Red = 1;
            cw.Green = 1;
            cw.Blue = 1;
            cw.Hue = 1;
            cw.Saturation = 1;
            cw.Value = 1;
        }
        /// <summary>
        /// Builds the colour panel and must run before UpdateColorPanel or any colour handler,
        /// because they use the control fields it creates. The knobs start at 1.0 unless a
        /// configuration with at least one window is loaded, in which case the first window's
        /// values are used.
        /// </summary>
        private void InitCameraColorPanel()
        {
            CollapsiblePanel cp = new CollapsiblePanel();
            cp.HeaderText = "camera color adjustment";
            List<LabelledKnobControlSettings> colorRGBKnobSettings = new List<LabelledKnobControlSettings>();
            List<LabelledKnobControlSettings> colorHSVKnobSettings = new List<LabelledKnobControlSettings>();
            decimal red = 1.0M;
            decimal green = 1.0M;
            decimal blue = 1.0M;
            decimal hue = 1.0M;
            decimal saturation = 1.0M;
            decimal value = 1.0M;
            if (_cameraServerConfiguration != null)
            {
                // Flattens the windows of all camera servers into one list, in server order, so
                // index 0 is the first server's first window.
                var cameraWindows = _cameraServerConfiguration.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows).ToList();
                foreach (CameraWindow cw in cameraWindows)
                {
                    // Every window in the configuration is brought to the current colour
                    // parameters, not only the one whose values seed the knobs.
                    if (!cw.UsesNewColorParameters())
                    {
                        UpdateColorParameters(cw);
                    }
                }

                if (cameraWindows.Count > 0)
                {
                    decimal min = (decimal)cameraWindows[0].ColorMin.Value;
                    decimal max = (decimal)cameraWindows[0].ColorMax.Value;
                    red = (decimal)cameraWindows[0].Red.Value;
                    green = (decimal)cameraWindows[0].Green.Value;
                    blue = (decimal)cameraWindows[0].Blue.Value;
                    hue = (decimal)cameraWindows[0].Hue.Value;
                    saturation = (decimal)cameraWindows[0].Saturation.Value;
                    value = (decimal)cameraWindows[0].Value.Value;
                }
            }
            // Each colour knob spans 0 to 2 in 0.01 steps, which puts the default of 1 in the
            // middle.
            colorRGBKnobSettings.Add(new LabelledKnobControlSettings { Label = "red", InitialValue = red, MinValue = 0.0M, MaxValue = 2.0M, MouseResolution = 0.01M, TickSize = 0.01M });
            colorRGBKnobSettings.Add(new LabelledKnobControlSettings { Label = "green", InitialValue = green, MinValue = 0.0M, MaxValue = 2.0M, MouseResolution = 0.01M, TickSize = 0.01M });
            colorRGBKnobSettings.Add(new LabelledKnobControlSettings { Label = "blue", InitialValue = blue, MinValue = 0.0M, MaxValue = 2.0M, MouseResolution = 0.01M, TickSize = 0.01M });

            colorHSVKnobSettings.Add(new LabelledKnobControlSettings { Label = "hue", InitialValue = hue, MinValue = 0.0M, MaxValue = 2.0M, MouseResolution = 0.01M, TickSize = 0.01M });
            colorHSVKnobSettings.Add(new LabelledKnobControlSettings { Label = "saturation", InitialValue = saturation, MinValue = 0.0M, MaxValue = 2.0M, MouseResolution = 0.01M, TickSize = 0.01M });
            colorHSVKnobSettings.Add(new LabelledKnobControlSettings { Label = "value", InitialValue = value, MinValue = 0.0M, MaxValue = 2.0M, MouseResolution = 0.01M, TickSize = 0.01M });

            _colorRGBControls = new GroupedLabelledKnobControl();
            _colorRGBControls.Init(colorRGBKnobSettings, 3);
            _colorRGBControls.Location = new System.Drawing.Point(0, 0);
            _colorRGBControls.ValueChanged += colorRGBControls_ValueChanged;

            _colorHSVControls = new GroupedLabelledKnobControl();
            _colorHSVControls.Init(colorHSVKnobSettings, 3);
            // The HSV group sits 110 pixels below the RGB group, and the range bar sits at 220
            // inside the 300x300 content area.
            _colorHSVControls.Location = new System.Drawing.Point(0, 110);
            _colorHSVControls.ValueChanged += colorHSVControls_ValueChanged;

            _rangeControlBar = new RangeControlBar();
            _rangeControlBar.Location = new System.Drawing.Point(10, 220);
            _rangeControlBar.Size = new System.Drawing.Size(200, 90);
            _rangeControlBar.DivisionNum = 25;
            _rangeControlBar.HeightOfBar = 5;
            _rangeControlBar.HeightOfMark = 20;
            _rangeControlBar.HeightOfTick = 5;
            _rangeControlBar.Orientation = RangeControlBar.RangeBarOrientation.Horizontal;
            _rangeControlBar.ScaleOrientation = RangeControlBar.TopBottomOrientation.Bottom;
            // A total range of 0..100 makes bar positions read as percentages when RangeChanged
            // divides them back into fractions.
            _rangeControlBar.TotalMaximum = 100;
            _rangeControlBar.TotalMinimum = 0;
            _rangeControlBar.RangeMaximum = 100;
            _rangeControlBar.RangeMinimum = 0;
            _rangeControlBar.RangeChanged += RangeChanged;

            cp.ContentPanel.Controls.Add(_colorRGBControls);
            cp.ContentPanel.Controls.Add(_colorHSVControls);
            cp.ContentPanel.Controls.Add(_rangeControlBar);
            cp.ContentSize = new System.Drawing.Size(300, 300);

            _cpa.AddItem(cp);
        }

        /// <summary>
        /// Needs ISupportRenderModes rather than ISupportBlending. The knob label is passed
        /// straight to SetRenderParameters as the parameter name, so the labels set in
        /// InitCameraColorPanel must match the names the view expects.
        /// </summary>
        private void colorRGBControls_ValueChanged(object sender, string label)
        {
            var blendingView = Display.View as ISupportRenderModes;
            if (_cameraServerConfiguration != null && blendingView != null)
            {
                _cachedCameraServerConfiguration.Add(_cameraServerConfiguration);

                var cws = GetSelectedCameraWindows();
                foreach (var cw in cws)
                {
                    switch (label)
                    {
                        case "red":
                            cw.Red = (double)_colorRGBControls.Values[label];
                            blendingView.SetRenderParameters(cw.StreamIndex, label, (float)cw.Red.Value);
                            break;
                        case "green":
                            cw.Green = (double)_colorRGBControls.Values[label];
                            blendingView.SetRenderParameters(cw.StreamIndex, label, (float)cw.Green.Value);
                            break;
                        case "blue":
                            cw.Blue = (double)_colorRGBControls.Values[label];
                            blendingView.SetRenderParameters(cw.StreamIndex, label, (float)cw.Blue.Value);
                            break;
                    }
                    // Like the mask handlers, this redraws once per selected window.
                    Display.View.RenderDisplay();
                }
            }
        }
        /// <summary>
        /// Works the same way as the RGB handler, for the hue, saturation and value knobs.
        /// </summary>
        private void colorHSVControls_ValueChanged(object sender, string label)
        {
            var blendingView = Display.View as ISupportRenderModes;
            if (_cameraServerConfiguration != null && blendingView != null)
            {
                _cachedCameraServerConfiguration.Add(_cameraServerConfiguration);

                var cws = GetSelectedCameraWindows();
                foreach (var cw in cws)
                {
                    switch (label)
                    {
                        case "hue":
                            cw.Hue = (double)_colorHSVControls.Values[label];
                            blendingView.SetRenderParameters(cw.StreamIndex, label, (float)cw.Hue.Value);
                            break;
                        case "saturation":
                            cw.Saturation = (double)_colorHSVControls.Values[label];
                            blendingView.SetRenderParameters(cw.StreamIndex, label, (float)cw.Saturation.Value);
                            break;
                        case "value":
                            cw.Value = (double)_colorHSVControls.Values[label];
                            blendingView.SetRenderParameters(cw.StreamIndex, label, (float)cw.Value.Value);
                            break;
                    }
                    Display.View.RenderDisplay();
                }
            }
        }
        /// <summary>
        /// Turns the bar's positions into fractions of its total span and sends them as
        /// "generalMin" and "generalMax". With RangeMinimum 20 and RangeMaximum 80 on a 0..100 bar,
        /// the fractions are 0.2 and 0.8. It redraws once after the loop, not once per window.
        /// </summary>
        private void RangeChanged(object sender, EventArgs e)
        {
            var blendingView = Display.View as ISupportRenderModes;
            if (_cameraServerConfiguration != null && blendingView != null)
            {
                _cachedCameraServerConfiguration.Add(_cameraServerConfiguration);

                var cws = GetSelectedCameraWindows();
                foreach (var cw in cws)
                {
                    cw.ColorMin = (double)(_rangeControlBar.RangeMinimum - _rangeControlBar.TotalMinimum) / (double)(_rangeControlBar.TotalMaximum - _rangeControlBar.TotalMinimum);
                    cw.ColorMax = (double)(_rangeControlBar.RangeMaximum - _rangeControlBar.TotalMinimum) / (double)(_rangeControlBar.TotalMaximum - _rangeControlBar.TotalMinimum);
                    blendingView.SetRenderParameters(cw.StreamIndex, "generalMin", (float)cw.ColorMin.Value);
                    blendingView.SetRenderParameters(cw.StreamIndex, "generalMax", (float)cw.ColorMax.Value);
                }
                Display.View.RenderDisplay();
            }
        }

        //distorsion

        private void UpdateDistortionPanel(CameraWindow cw)
        {
            // Copies the window's four deformation coefficients into the knobs "1st" to "4th".
            // Each is read with .Value, so all four must be set.
            _distortionControls.SetValue("1st", (decimal)cw.DeformParameter_A.Value);
            _distortionControls.SetValue("2nd", (decimal)cw.DeformParameter_B.Value);
            _distortionControls.SetValue("3rd", (decimal)cw.DeformParameter_C.Value);
            _distortionControls.SetValue("4th", (decimal)cw.DeformParameter_D.Value);
        }
        /// <summary>
        /// Builds the distortion panel. All four knobs start at 0 unless a loaded configuration has
        /// windows, in which case the first window seeds them after every window has been given the
        /// four-coefficient parameters.
        /// </summary>
        private void InitCameraDistortionPanel()
        {
            CollapsiblePanel cp = new CollapsiblePanel();
            cp.HeaderText = "camera distortion";
            List<LabelledKnobControlSettings> distortionKnobSettings = new List<LabelledKnobControlSettings>();
            decimal dist1 = 0;
            decimal dist2 = 0;
            decimal dist3 = 0;
            decimal dist4 = 0;
            if (_cameraServerConfiguration != null)
            {
                var cameraWindows = _cameraServerConfiguration.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows).ToList();
                foreach (CameraWindow cw in cameraWindows)
                {
                    if (!cw.UsesNewDeformationParameters())
                    {
                        UpdateDistortionParameters(cw);
                    }
                }

                if (cameraWindows.Count > 0)
                {
                    // If the first window still lacks the new parameters, K1 seeds the second knob
                    // and K2 the fourth. This is the same pairing UpdateDistortionParameters uses.
                    if (cameraWindows[0].UsesNewDeformationParameters())
                    {
                        dist1 = (decimal)cameraWindows[0].DeformParameter_A.Value;
                        dist2 = (decimal)cameraWindows[0].DeformParameter_B.Value;
                        dist3 = (decimal)cameraWindows[0].DeformParameter_C.Value;
                        dist4 = (decimal)cameraWindows[0].DeformParameter_D.Value;
                    }
                    else
                    {
                        dist2 = (decimal)cameraWindows[0].DeformParamater_K1;
                        dist4 = (decimal)cameraWindows[0].DeformParamater_K2;
                    }
                }
            }
            // Each coefficient knob spans -0.6 to 0.6, with 0.05 per mouse step and ticks every
            // 0.1.
            distortionKnobSettings.Add(new LabelledKnobControlSettings { Label = "1st", InitialValue = dist1, MinValue = -0.6M, MaxValue = 0.6M, MouseResolution = 0.05M, TickSize = 0.1M });
            distortionKnobSettings.Add(new LabelledKnobControlSettings { Label = "2nd", InitialValue = dist2, MinValue = -0.6M, MaxValue = 0.6M, MouseResolution = 0.05M, TickSize = 0.1M });
            distortionKnobSettings.Add(new LabelledKnobControlSettings { Label = "3rd", InitialValue = dist3, MinValue = -0.6M, MaxValue = 0.6M, MouseResolution = 0.05M, TickSize = 0.1M });
            distortionKnobSettings.Add(new LabelledKnobControlSettings { Label = "4th", InitialValue = dist4, MinValue = -0.6M, MaxValue = 0.6M, MouseResolution = 0.05M, TickSize = 0.1M });
            _distortionControls = new GroupedLabelledKnobControl();
            _distortionControls.Init(distortionKnobSettings, 3);
            _distortionControls.ValueChanged += distortionControls_ValueChanged;

            cp.ContentPanel.Controls.Add(_distortionControls);
            cp.ContentSize = new System.Drawing.Size(300, 110);

            _cpa.AddItem(cp);
        }

        /// <summary>
        /// Unlike the other handlers, this one does not check the view's type, only that a
        /// configuration is loaded. After updating each selected window it rebuilds the quads once
        /// for the whole configuration and then redraws.
        /// </summary>
        private void distortionControls_ValueChanged(object sender, string label)
        {
            if (this._cameraServerConfiguration != null)
            {
                _cachedCameraServerConfiguration.Add(_cameraServerConfiguration);

                var cws = GetSelectedCameraWindows();
                foreach (var cw in cws)
                {
                    switch (label)
                    {
                        case "1st":
                            cw.DeformParameter_A = (double)_distortionControls.Values[label];
                            break;
                        case "2nd":
                            cw.DeformParameter_B = (double)_distortionControls.Values[label];
                            break;
                        case "3rd":
                            cw.DeformParameter_C = (double)_distortionControls.Values[label];
                            break;
                        case "4th":
                            cw.DeformParameter_D = (double)_distortionControls.Values[label];
                            break;

                    }
                    // K1 and K2 are kept equal to B and D, the reverse of
                    // UpdateDistortionParameters, so both sets of fields agree whichever knob
                    // moved.
                    cw.DeformParamater_K1 = cw.DeformParameter_B.Value;
                    cw.DeformParamater_K2 = cw.DeformParameter_D.Value;

                    // Each changed window's mesh is reset before CreateAndSetQuads rebuilds the
                    // geometry from the configuration.
                    cw.ResetMesh(0);
                }
                CreateAndSetQuads(_cameraServerConfiguration);

                Display.View.RenderDisplay();
            }
        }

        /// <summary>
        /// Fills the four coefficients from K1 and K2: A and C become 0, B takes K1 and D takes K2.
        /// </summary>
        private void UpdateDistortionParameters(CameraWindow cw)
        {
            cw.DeformParameter_A = 0;
            cw.DeformParameter_B = cw.DeformParamater_K1;
            cw.DeformParameter_C = 0;
            cw.DeformParameter_D = cw.DeformParamater_K2;
        }
    }
}
