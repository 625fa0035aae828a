/*
 * Handles three jobs for the controller. It writes attribute edits from a feature form back into
 * an editable layer, and it switches a chessboard camera-calibration workflow in or out from an
 * XML file. It also runs the IR colour-map window on the 3D view. initColorMap builds the
 * colour-map side on first use: it fills _colorTables, docks an IRControlPanel and wires the
 * panel's handlers, and SetColorMapWindow then attaches or detaches frame and mouse handlers on
 * the view. Mouse drags, Ctrl+wheel and the panel's range controls all adjust the shared
 * normalized window _colorMin/_colorMax before calling updateColorValues. setColorTable uploads
 * the chosen lookup table or a custom ramp and picks the shader, so it has to run after any change
 * to the table choice or to the custom ranges.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Globalization;

using System.Windows.Forms;
using System.Drawing;

using Core.Controllers.AlsaLia;
using Core.Controllers.AlsaLia.Configuration;
using Core.Displays.Interfaces;
using Core.Displays.PlayerCtrl;
using Core.Layers.GenericOverlay;
using Core.Layers.Interfaces;
using Core.Layers.Types;
using Core.Layers.Utils;
using Core.Models.Interfaces;
using Core.Maps.SMap;
using Core.Models.Types;
using Core.Utils.ZenneVik;
using Core.Utils.UserControls;
using Core.Utils.HelperDialogs;
using Core.Utils.GenericHelpForms;
using Core.Utils.Types;
using Core.Utils.OpenGL;
using Core.Utils.OpenGL.Colours.ColourRamps;
using Core.Utils.ViewDirectionControl;
using Core.Utils.Gis;
using Core.Views.Interfaces;
using Core.Views.OpenGL.LayerRenderers;

using Core.Visualizers.Interfaces;
using Core.Visualizers.OrthoProjection;

using NetTopologySuite.Features;
using NetTopologySuite.Geometries;

using OpenTK;

using WeifenLuo.WinFormsUI.Docking;

using System.Timers;


using ObneNex.Interfaces;

using WorkFlow.Utils.WorkFlowModifier;

#region Usings

#endregion

namespace ObneNex
{
    using Point = System.Drawing.Point;

    public partial class ObneNexController : AlsaLia, IObneNexController
    {
        #region Member Variables

        #endregion
        
        #region Initializers

        #endregion

        #region Methods

        /// <summary>
        /// Runs when the attribute form's save button is pressed; it does nothing unless the form
        /// carries a feature and that feature's layer implements IEditLayer.
        /// </summary>
        private void form_SaveButtonClicked(object sender, EventArgs e)
        {
            // The sender is taken to be the ConfigurableGUIForm itself, which carries the feature,
            // the layer being edited and the edited entity description.
            var editForm = (sender as ConfigurableGUIForm);
            if(editForm.Feature != null)
            {
                var feature = editForm.Feature;
                var layer = (ILayer)editForm.LayerBeingEdited;

                // initiate edit operation
                IEditLayer editableLayer = layer as IEditLayer;
                // Edit returns null when editing can't start, and then nothing is written;
                // otherwise the attributes are updated, the feature is saved and only after that
                // is the layer committed.
                if (editableLayer != null)
                {
                    // initiate edit operation
                    IEditFeature editableFeature = editableLayer.Edit(feature);
                    // if edit was initiated
                    if (editableFeature != null)
                    {
                        // if layer is annotation layer
                        if (layer is AnnotationLayer)
                        {
                            // update feature with new entity
                            UpdateAnnotationFeatureWithEntity(feature, editForm.EntityDescription);
                        }
                        else
                        {
                            // Layers other than annotation layers get each attribute of the form's
                            // entity description converted and written onto the feature before
                            // Save and Commit run.
                            UpdateNonAnnotationFeature(editForm, feature, layer);
                        }

                        // save the feature
                        editableFeature.Save();
                        // save changes to file
                        editableLayer.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Copies each attribute of the form's EntityDescription onto the feature, converting it by
        /// its AttributeType. An attribute that fails conversion is left out, and so is one that
        /// neither the feature nor the layer defines, so one bad value doesn't stop the others from
        /// being stored.
        /// </summary>
        private static void UpdateNonAnnotationFeature(ConfigurableGUIForm form, Feature feature, ILayer layer)
        {
            // iterate the attributes
            foreach (var ad in form.EntityDescription.Attributes)
            {
                // init var
                object convertedValue = null;
                try
                {
                    switch (ad.Type)
                    {
                        // Int values are parsed with the invariant culture; "42" becomes 42, while
                        // "4.2" throws a FormatException and goes to the catch below.
                        case AttributeType.Int:
                            // int - we can have empy value, but we must not call int parse 
                            if(!string.IsNullOrEmpty(ad.Value))
                            {
                                convertedValue = int.Parse(ad.Value, CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                // if we got an emptyString here, we continue to avoid storing empty string in shape file
                                continue;
                            }
                            break;
                        case AttributeType.String:
                            convertedValue = ad.Value;
                            break;
                        // Date values are not parsed here; like strings and any other type, they
                        // are stored as the raw text.
                        case AttributeType.Date:
                        default:
                            convertedValue = ad.Value;
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // The message names the attribute, its type, the raw value and its runtime
                    // type, and adds the full exception text.
                    var errorMessage = "Error converting " + ad.DisplayName 
                        + " of AttributeType " + ad.Type
                        + "\n";
                    errorMessage += "with value [" + ad.Value + "] "
                        + "of native type " + (ad.Value == null ? "NULL" : ad.Value.GetType().ToString())
                        + "\n";
                    errorMessage += "Stacktrace [" + ex.ToString() + "]";
                    // After a conversion error the attribute is skipped and keeps its old value.
                    MessageBox.Show(errorMessage,"Error occured while saving Feature Data.");
                    continue;
                }

                // if feature does not have the attribute, 
                // we need to check if layer actually has the attribute,
                // but for some reason the feature does not have it
                if (!feature.Attributes.Exists(ad.DisplayName))
                {
                    // A feature may lack an attribute its layer defines, so the attribute is added
                    // only when the layer's AttributeDefinitions has a matching key; otherwise the
                    // converted value is dropped.
                    bool layerHasAttribute = layer.AttributeDefinitions.Any(x => x.Key == ad.DisplayName);

                    if (layerHasAttribute)
                    {
                        // just add the attribute
                        feature.Attributes.AddAttribute(ad.DisplayName, convertedValue);
                    }
                }
                else
                {
                    // just update the attribute
                    feature.Attributes[ad.DisplayName] = convertedValue;
                }
            }
        }

        /// <summary>
        /// Wraps every selected feature together with its layer as a LayerFeature and hands the
        /// list to the attributes form, passing multipleSelection through unchanged.
        /// </summary>
        public override void OpenAnnotationPopup(ILayer layer, IEnumerable<Feature> features, bool multipleSelection)
        {
            AttributesFormManager.ShowForm(features.Select<Feature, ILayerFeature>(x => new LayerFeature(x, layer)).ToList(), multipleSelection);
        }

        /// <summary>
        /// Switches the chessboard calibration workflow on or off and warns the user only when that
        /// fails; nothing is returned to the caller.
        /// </summary>
        public void EnableCameraCalibChessBoard(object sender, bool active)
        {
            bool IsConfigSet = ConfigureChessBoardCalib(active);
            if (!IsConfigSet)
            {
                MessageBox.Show("Failed: ChessBoard CameraCalibration",
                                "ObneNex",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Returns false when there is no image workflow, when ChessBoardCalibration.xml isn't
        /// found in the configuration folder, or when merging or setting up the operator throws;
        /// otherwise it returns true.
        /// </summary>
        private bool ConfigureChessBoardCalib(bool enable)
        {
            var workflow = ImageDataWorkflow;
            var XmlPath = ConfigurationHelper.GetAbsoluteConfigurationPath("ChessBoardCalibration.xml");
            
            if (workflow == null)
            {
                Console.WriteLine("WorkFlow was null @ ChessBoardCalibration Control");
                return false;
            }
            if (!File.Exists(XmlPath))
            {
                Console.WriteLine("Config file {0} was not found @ ChessBoardCalibration Control", XmlPath);
                return false;
            }
                
            if (enable)
            {
                try
                {
                    // The XML workflow is merged into the running one first, so that the operator
                    // named ChessBoardCalibration can be looked up afterwards.
                    WorkFlowModifier.MergeWorkFlow(workflow, XmlPath);

                    var theOp = WorkFlowModifier.GetOperatorBy<WorkFlow.Operators.Vision.ChessBoardCalibration>(
                                                                      ImageDataWorkflow, "ChessBoardCalibration"
                                                                     );
                
                    // If the lookup finds nothing, the merge still stands and true is returned.
                    if (theOp != null)
                    {
                        var chessBoardOp = theOp as WorkFlow.Operators.Vision.ChessBoardCalibration;
                        chessBoardOp.CameraServerConfig = CameraServerConfig;
                        // Recordings go into the folder that contains CurrentFile.
                        var fileInfo = new FileInfo(CurrentFile);
                        chessBoardOp.RecordingLocation = fileInfo.Directory.FullName;
                    }
                }
                catch (Exception)
                {
                    // Any failure while merging or configuring is reported only as false; the
                    // caller shows the warning.
                    return false;
                }
            }
            else
            {
                // Disabling removes the same XML-defined part again; unlike the enable path,
                // exceptions here are not caught.
                WorkFlowModifier.RemoveWorkFlow(workflow, XmlPath);  
            }
            return true;
            
        }

        /// <summary>
        /// Shows or hides the colour-map window and ties the view to it. Enabling hooks the frame
        /// and mouse events and sets the colour shader; disabling unhooks them and passes null as
        /// the shader.
        /// </summary>
        public void SetColorMapWindow(bool enable)
        {
           
            // Extended colors.
            if (_colorMapDockContent == null) 
            {
                // First use builds the tables, the panel, the timer and the dock content, which
                // every later handler relies on.
                initColorMap();
            }

            // Apply new render settings.

            if (enable) 
            {
                _controller.Mediator.NewFrame += OnNewFrame;
                _display.View3D.MouseUp += OnMouseUp;
                _display.View3D.MouseMove += OnMouseMove;
                _display.View3D.MouseWheel += OnMouseWheel;
                // _shaderId is kept in step with the chosen table by setColorTable.
                _display.View3D.SetShader(_shaderId);
            } 
            else 
            {
                _controller.Mediator.NewFrame -= OnNewFrame;
                _display.View3D.MouseUp -= OnMouseUp;
                _display.View3D.MouseMove -= OnMouseMove;
                _display.View3D.MouseWheel -= OnMouseWheel;
                _display.View3D.SetShader(null);
            }

            _display.View3D.RenderDisplay();
       
            // When the window is disabled the dock content is only hidden, not removed; OnNewFrame
            // checks this flag.
            _colorMapDockContent.DockHandler.IsHidden = !enable;

            // Let others know a new status has been set.
            OnColorMapWindowToggled(this, new WindowToggledEventArgs() { Toggled = enable });
        }

        /// <summary>
        /// Initialize's the ColorMap.
        /// </summary>
        public void initColorMap() 
        {
            // Initialize variables.
            _shaderId = "PseudoColoring";
            // This panel's slider, combo box, histogram, measurement plot and range buttons raise
            // the handlers wired below.
            _colorMapToolBar = new IRControlPanel();

            _colorTables = new List<ColorTables>();

            // Entries 0 to 26 are built with the arguments 1 to 27; these are the ordinary colour
            // maps in the combo box.
            for (int i = 0; i < 27; i++)
            {
                _colorTables.Add(new ColorTables(i + 1));
            }

            // HighGain 16-bit and 8-bit color tables.
            _colorTables.Add(new ColorTables(2));
            // Together with the line above this makes 29 tables: index Count-2 (27) is drawn as
            // 16-BIT, index Count-1 (28) as 8-BIT, and the extra combo index Count (29) stands for
            // Custom Range.
            _colorTables.Add(new ColorTables(27));

            _colorMapToolBar.Dock = DockStyle.Fill;
            _colorMapToolBar.Enabled = true;
            _colorMapToolBar.AutoScroll = true;
            _colorMapToolBar.Width = 500;
            _colorMapToolBar.Height = 500;
            // The panel lives in a left-docked window whose IsHidden flag SetColorMapWindow
            // toggles later.
            _colorMapDockContent = _mainform.AddDockContent("IR Color Controls", _colorMapToolBar, DockAlignment.Left);
            _colorMapDockContent.DockHandler.DockPanel.DefaultFloatWindowSize = new System.Drawing.Size(500, 500);

            // Connects the panel's controls to the handlers in this file; the panel must exist
            // before these calls.
            _colorMapToolBar.SetRangeChangedHandler(OnRangeChanged);
            _colorMapToolBar.SetRangeChangingHandler(OnRangeChanging);
            _colorMapToolBar.SetComboBoxChangedHandler(OnSelectedValueChanged);
            _colorMapToolBar.SetComboBoxDrawHandler(OnComboBoxDrawItem);
            _colorMapToolBar.SetHistogramClickedHandler(OnHistogramClicked);
            _colorMapToolBar.SetMeasurementClickedHandler(OnMeasurementClicked);
            _colorMapToolBar.SetRangeControlBarClickedHandler(OnRangeControlBarClicked);
            _colorMapToolBar.SetButtonClickedHandler(OnButtonClicked);
            _colorMapToolBar.SetResetButtonClickedHandler(OnResetButtonClicked);
            // The combo box is owner-drawn, so its items are empty strings; Count+1 items give one
            // slot per table plus the custom-range slot.
            _colorMapToolBar.SetItems(Enumerable.Repeat<string>(string.Empty, _colorTables.Count + 1).ToArray<string>());
            _colorMapToolBar.SetSelectedColormapToDefault();

            // The shader's back range starts at the full normalized span, 0 to 1.
            _display.View3D.SetRenderParameters("backMin", 0.0f);
            _display.View3D.SetRenderParameters("backMax", 1.0f);

            // One-shot 200 ms timer: OnMouseWheel restarts it on each plain wheel step, so
            // updateColorValues(true) runs once after scrolling pauses.
            _timer = new System.Timers.Timer();
            _timer.Interval = 200;
            _timer.Enabled = false;
            _timer.AutoReset = false;
            _timer.Elapsed += new ElapsedEventHandler(OnTimedEvent);

            _tooltip = new ToolTip();

            _layerVisibilities = new List<bool>();
            // Display is cast to ICanRenderLayers here to reach its renderer provider.
            _rendererProvider = (Display as ICanRenderLayers).RendererProvider;

            // Update with default values.
            updateColorValues(true);

            // Update slider.
            OnHistogramClicked(this, new EventArgs());
        }

        /// <summary>
        /// Fires when the wheel debounce timer runs out and does a full colour-value update.
        /// </summary>
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            updateColorValues(true);
        }

        /// <summary>
        /// Paints one custom range into _customRamp, a 256-entry RGB table of 768 bytes, scaling
        /// rangeMin..rangeMax against the overall min..max. For example, min 0, max 100 and a range
        /// of 25 to 50 give from 64 and to 128, so bytes 192 to 383 take the colour. The overall
        /// bounds are also stored in normalized form as _customMin/_customMax.
        /// </summary>
        private void ApplyRange(Color color, int min, int max, int rangeMin, int rangeMax)
        {
            _customMin = toNormalizedValue(min);
            _customMax = toNormalizedValue(max);

            int from = Convert.ToInt32(((float)(rangeMin - min) / (float)(max - min)) * 256);
            int to = Convert.ToInt32(((float)(rangeMax - min) / (float)(max - min)) * 256);

            // The step is 3 because each entry holds R, G and B; the entry at 'to' itself is not
            // painted, so ranges that touch don't overlap.
            for (int i = from * 3; i < to * 3; i += 3)
            {
                _customRamp[i] = color.R;
                _customRamp[i + 1] = color.G;
                _customRamp[i + 2] = color.B;
            }
        }

        /// <summary>
        /// Handles a click on one custom-range button, whose text holds its range as "min\nmax".
        /// The user types a new range: an equal pair clears the slot, anything else opens a colour
        /// dialog for the button. The buttons are then written back to the settings, the selected
        /// table is rebuilt and the ranges are saved.
        /// </summary>
        private void OnButtonClicked(object sender, EventArgs e)
        {
            Button button = sender as Button;
            ColorDialog dialog = new ColorDialog();

            // Reuses the custom colours saved earlier so that the dialog shows the user's palette.
            if (_colorMapToolBar.Settings.CustomColors != null) 
            {
                dialog.CustomColors = _colorMapToolBar.Settings.CustomColors.ToArray();
            }

            string[] splitText = button.Text.Split('\n');

            var range = GetTemperatureRange(Convert.ToInt32(splitText[0]), Convert.ToInt32(splitText[1]));
            // A cancelled prompt leaves the button, the ranges and the colours untouched.
            if (range == null)
            {
                return;
            }
            button.Text = range.Item1 + "\n" + range.Item2;

            // An empty range such as 20-20 marks the slot as unused: its text resets and it turns
            // black, and setColorTable skips ranges whose ends are equal.
            if (range.Item1 != range.Item2) 
            {
                dialog.Color = button.BackColor;
                DialogResult result = dialog.ShowDialog();
            
                if (result == DialogResult.OK) 
                {
                    button.BackColor = dialog.Color;
                    button.ForeColor = _colorMapToolBar.GetVisibleTextColor(dialog.Color);
                }   
            }
            else
            {
                button.Text = _colorMapToolBar.RevertUnits(0) + "\n" + _colorMapToolBar.RevertUnits(0);
                button.BackColor = Color.Black;
                button.ForeColor = Color.Black;
            }

            // Ranges are read from the buttons first; setColorTable then uploads the selected
            // table, which rebuilds the custom ramp when Custom Range is chosen.
            _colorMapToolBar.MapButtonsToRanges();
            setColorTable(_colorMapToolBar.GetSelectedIndex());

            // Stores whatever custom colours the dialog holds, even when the dialog wasn't shown.
            _colorMapToolBar.Settings.CustomColors = dialog.CustomColors.ToList();
            _colorMapToolBar.SaveCustumRanges();

            updateColorValues(false);
            _display.View3D.RenderDisplay();
        }

        /// <summary>
        /// Restores the default custom ranges, rebuilds the selected table, then pushes the ranges
        /// back to the buttons and saves them.
        /// </summary>
        private void OnResetButtonClicked(object sender, EventArgs e)
        {
            _colorMapToolBar.SetDefaultRanges();
            setColorTable(_colorMapToolBar.GetSelectedIndex());
            _colorMapToolBar.MapRangesToButtons();
            _colorMapToolBar.SaveCustumRanges();

            updateColorValues(false);
            _display.View3D.RenderDisplay();
        }

        /// <summary>
        /// Refreshes the colour values on each new frame, but only while playback is stopped and
        /// the colour-map window is visible.
        /// </summary>
        private void OnNewFrame(object sender, EventArgs e)
        {
            if (this.IsNotPlaying && !_colorMapDockContent.DockHandler.IsHidden) 
            {
                this.updateColorValues(true);
            }
        }

        /// <summary>
        /// A right click shows the temperature under the cursor as a tooltip; the release of any
        /// other button just refreshes the colour values.
        /// </summary>
        private void OnMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // Errors here, such as a point outside the bitmap, are swallowed, and then no
                // tooltip appears.
                try 
                {
                    // Scales view coordinates to bitmap pixels through the width and height
                    // factors; adding 0.5 before the int cast rounds to the nearest pixel.
                    Point point = new Point((int)((e.X / _factorW) + 0.5f), (int)((e.Y / _factorH) + 0.5f));
                    Color color = _bmp.GetPixel(point.X, point.Y);

                    // Pixels with a zero green or red byte show no tooltip.
                    if (color.G != 0 && color.R != 0)
                    {
                        // Green is the high byte and red the low byte of a value in hundredths: G
                        // 117 and R 48 give 30000, that is 300.00, which ConvertUnits then turns
                        // into the display unit.
                        double temperature = _colorMapToolBar.ConvertUnits((color.G * 256 + color.R) / 100.0);
                        _tooltip.Hide(_display.View3D);
                        // The earlier tooltip is hidden first; the new one shows for 5 seconds, 20
                        // pixels above the cursor.
                        _tooltip.Show(Temp2String(temperature), _display.View3D, e.X, e.Y - 20, 5000);
                    }
                } 
                catch 
                {
                }
            }
            else
            {
                this.updateColorValues(true);
            }
        }

        /// <summary>
        /// Formats with at most two decimals and a C or F suffix chosen by the panel's Metric flag,
        /// so 27.456 becomes "27.46°C"; the decimal separator follows the current culture.
        /// </summary>
        private string Temp2String(double value)
        {
            string type;
            if (_colorMapToolBar.Metric) 
            {
                type = "C";
            }
            else 
            {
                type = "F";
            }

            return (value.ToString("0.##") + "°" + type);
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Dragging shifts nothing while Custom Range is selected.
            if (_colorMapToolBar.GetSelectedIndex() == _colorTables.Count) 
            {
                return;
            }

            // Ctrl plus a drag pans the colour window sideways.
            if ((Control.ModifierKeys & Keys.Control) > 0 && _display.View3D.Dragging)
            {
                float delta;
                Point point;

                point = e.Location;

                // The shift is the horizontal mouse movement as a share of the view width; 50 px
                // on a 1000 px view gives 0.05.
                delta = ((float)(point.X - _display.View3D.OldMousePosition.X) / _display.View3D.Size.Width);
                // The shift is applied only if both ends stay within 0..1, so the window keeps its
                // width instead of being squeezed at an edge.
                if (_colorMin + delta >= 0f && _colorMax + delta <= 1f)
                {
                    _colorMin = Math.Max(0.0f, _colorMin + delta);
                    _colorMax = Math.Min(1.0f, _colorMax + delta);  
                }
                this.updateColorValues(false);
                // Storing this position makes the next delta count only the new movement.
                _display.View3D.OldMousePosition = e.Location;
            }
        }
        
        /// <summary>
        /// With Ctrl held and a colour map other than Custom Range, each wheel step narrows or
        /// widens the window; otherwise the step restarts the debounce timer.
        /// </summary>
        private void OnMouseWheel(object sender, MouseEventArgs e)
        {
            if ((Control.ModifierKeys & Keys.Control) > 0 && _colorMapToolBar.GetSelectedIndex() != _colorTables.Count)
            {
                // Zoom in/out.
                // Calculate alteration.
                float value = Math.Abs(e.Delta) == e.Delta ? 1 : -1;

                // A forward step (Delta zero or positive) gives +1 and moves both ends inward by
                // 1/655, while a backward step moves them outward. This test stops the ends from
                // crossing, and the clamping keeps them within 0..1.
                if (_colorMin + (value / 655.0f) < _colorMax - (value / 655.0f))
                {
                    // Zoom between min original and max original.
                    _colorMin = Math.Max(0.0f, _colorMin + (value / 655.0f));
                    _colorMax = Math.Min(1.0f, _colorMax - (value / 655.0f));
                    this.updateColorValues(false);
                }
            }
            else 
            {
                // Restarting a running timer postpones the update, so a burst of scrolling
                // triggers a single refresh 200 ms after it stops.
                if (_timer.Enabled == false)
                {
                    _timer.Start();
                }
                else 
                {
                    _timer.Stop();
                    _timer.Start();
                }
            }
        }

        /// <summary>
        /// Owner-draws each combo item as a strip of its colour table; the 16-bit and 8-bit tables
        /// also get a label, and Custom Range gets only its label.
        /// </summary>
        private void OnComboBoxDrawItem(object sender, DrawItemEventArgs e)
        {
            // Index -1 comes when there is no item to draw.
            if (e.Index < 0) 
            {
                return;
            }

            e.DrawBackground();

            int height = e.Bounds.Height - 4;
            int width = e.Bounds.Width - 4;

            // Maps each pixel column to one of the 256 table entries; a width of 128 gives a
            // factor of 2, so columns 0, 1 and 2 read entries 0, 2 and 4.
            float factor = ((float)256) / width;

            Rectangle drawRect = new Rectangle(e.Bounds.X + 2, e.Bounds.Y + 2, width, height);

            // Count-2 is the 16-bit table.
            if (e.Index == _colorTables.Count - 2)
            {
                for (int i = 0; i < width; i++)
                {
                    Color color = Color.FromArgb((int)_colorTables[e.Index].Colours[((int)(i * factor)) * 3],
                                                 (int)_colorTables[e.Index].Colours[(((int)(i * factor)) * 3) + 1],
                                                 (int)_colorTables[e.Index].Colours[(((int)(i * factor)) * 3) + 2]);
                    SolidBrush brush = new SolidBrush(color);
                    e.Graphics.FillRectangle(brush, new Rectangle(e.Bounds.X + 2 + i, e.Bounds.Y + 2, 1, height));
                }

                StringFormat format = new StringFormat();
                format.LineAlignment = StringAlignment.Center;
                format.Alignment = StringAlignment.Center;
                e.Graphics.DrawString("16-BIT", new Font(e.Font.FontFamily, e.Font.Size / 1.7f, FontStyle.Bold), new SolidBrush(e.ForeColor), e.Bounds, format);
                e.Graphics.DrawRectangle(Pens.Black, drawRect);
                e.DrawFocusRectangle();
            }
            else if (e.Index == _colorTables.Count - 1) 
            {
                // Count-1 is the 8-bit table, drawn the same way with its own label.
                for (int i = 0; i < width; i++)
                {
                    Color color = Color.FromArgb((int)_colorTables[e.Index].Colours[((int)(i * factor)) * 3],
                                                 (int)_colorTables[e.Index].Colours[(((int)(i * factor)) * 3) + 1],
                                                 (int)_colorTables[e.Index].Colours[(((int)(i * factor)) * 3) + 2]);
                    SolidBrush brush = new SolidBrush(color);
                    e.Graphics.FillRectangle(brush, new Rectangle(e.Bounds.X + 2 + i, e.Bounds.Y + 2, 1, height));
                }

                StringFormat format = new StringFormat();
                format.LineAlignment = StringAlignment.Center;
                format.Alignment = StringAlignment.Center;
                e.Graphics.DrawString("8-BIT", new Font(e.Font.FontFamily, e.Font.Size / 1.7f, FontStyle.Bold), new SolidBrush(e.ForeColor), e.Bounds, format);
                e.Graphics.DrawRectangle(Pens.Black, drawRect);
                e.DrawFocusRectangle();
            }
            else if (e.Index == _colorTables.Count) 
            {
                // Custom ranges.
                StringFormat format = new StringFormat();
                // Custom Range has no table of its own, so only its label and frame are drawn.
                format.LineAlignment = StringAlignment.Center;
                format.Alignment = StringAlignment.Center;
                e.Graphics.DrawString("Custom Range", new Font(e.Font.FontFamily, e.Font.Size / 1.7f, FontStyle.Bold), new SolidBrush(e.ForeColor), e.Bounds, format);
                e.Graphics.DrawRectangle(Pens.Black, drawRect);
                e.DrawFocusRectangle();
            }
            else
            {
                // Ordinary colour maps are drawn as a plain strip with no label.
                for (int i = 0; i < width; i++)
                {
                    Color color = Color.FromArgb((int)_colorTables[e.Index].Colours[((int)(i * factor)) * 3],
					                             (int)_colorTables[e.Index].Colours[(((int)(i * factor)) * 3) + 1],
					                             (int)_colorTables[e.Index].Colours[(((int)(i * factor)) * 3) + 2]);
                    SolidBrush brush = new SolidBrush(color);
                    e.Graphics.FillRectangle(brush, new Rectangle(e.Bounds.X + 2 + i, e.Bounds.Y + 2, 1, height));		
                }
                e.Graphics.DrawRectangle(Pens.Black, drawRect);
                e.DrawFocusRectangle();
            }
        }

        /// <summary>
        /// Fires once the range slider settles and does the full update.
        /// </summary>
        private void OnRangeChanged(object sender, EventArgs e)
        {
            this.updateColorValues(true);
        }

        /// <summary>
        /// While the slider moves, only the normalized window is tracked; nothing is updated or
        /// redrawn here.
        /// </summary>
        private void OnRangeChanging(object sender, EventArgs e)
        {
            _colorMin = toNormalizedValue(_colorMapToolBar.GetRangeMinimum());
            _colorMax = toNormalizedValue(_colorMapToolBar.GetRangeMaximum());
        }

        /// <summary>
        /// Switches the lookup table when the user picks a combo item; changes made while the combo
        /// box lacks focus are ignored.
        /// </summary>
        private void OnSelectedValueChanged(object sender, EventArgs e) 
        {
            if (_colorMapToolBar.IsComboBoxFocussed()) 
            {
                int index = _colorMapToolBar.GetSelectedIndex();
                setColorTable(index);
                _display.View3D.RenderDisplay();
                updateColorValues(false);

                // The custom slot shows the range-button panel, and every other item shows the
                // normal panel.
                if (index == _colorTables.Count) 
                {
                    _colorMapToolBar.ShowCustomRangePanel();
                }
                else 
                {
                    _colorMapToolBar.ShowPanel();
                }

                _colorMapToolBar.SetSelectedColormap(index);
            }
        }

        /// <summary>
        /// Fits the slider to the frame's range with a margin of 2 on each side, so a _min of 30000
        /// gives a minimum of 298. It is skipped for the 16-bit, 8-bit and custom entries.
        /// </summary>
        private void OnHistogramClicked(Object sender, EventArgs e)
        {
            if (_colorMapToolBar.GetSelectedIndex() >= _colorTables.Count - 2) 
            {
                return;
            }

            _colorMapToolBar.SetRangeMinimum((_min / 100) - 2);
            _colorMapToolBar.SetRangeMaximum((_max / 100) + 2);

            _colorMin = toNormalizedValue(_colorMapToolBar.GetRangeMinimum());
            _colorMax = toNormalizedValue(_colorMapToolBar.GetRangeMaximum());

            updateColorValues(true);
        }

        private void OnMeasurementClicked(Object sender, EventArgs e)
        {
            // Each click flips the measurement axis between horizontal and vertical and recomputes
            // the values.
            _horizontal = !_horizontal;
            if (_horizontal) 
            {
                _colorMapToolBar.SetMeasurementXTitle("Horizontal position at center of screen (px)");
            }
            else 
            {
                _colorMapToolBar.SetMeasurementXTitle("Vertical position at center of screen (px)");
            }
            updateColorValues(true);
        }

        /// <summary>
        /// Lets the user type a range for the slider; the prompt shows the current ends in display
        /// units, and the answer is converted back before it is set.
        /// </summary>
        private void OnRangeControlBarClicked(object sender, EventArgs e)
        {
            var range = GetTemperatureRange(_colorMapToolBar.ConvertUnits(_colorMapToolBar.GetRangeMinimum()), _colorMapToolBar.ConvertUnits(_colorMapToolBar.GetRangeMaximum()));
            
            // A cancelled prompt or equal ends leave the slider as it was.
            if (range == null || range.Item1 == range.Item2) 
            {
                return;
            }

            _colorMapToolBar.SetRangeMinimum(_colorMapToolBar.RevertUnits(range.Item1));
            _colorMapToolBar.SetRangeMaximum(_colorMapToolBar.RevertUnits(range.Item2));

            _colorMin = toNormalizedValue(_colorMapToolBar.GetRangeMinimum());
            _colorMax = toNormalizedValue(_colorMapToolBar.GetRangeMaximum());

            updateColorValues(true);
        }

        /// <summary>
        /// Asks for a range as "min-max" text and parses it, returning null if the prompt is
        /// cancelled or left empty. When min equals max the prompt is prefilled with 0-10, and if
        /// the text can't be parsed the prefilled values come back unchanged.
        /// </summary>
        private Tuple<int, int> GetTemperatureRange(int min, int max)
        {
            if (min == max) 
            {
                min = 0;
                max = 10;
            }

            string input = Microsoft.VisualBasic.Interaction.InputBox("Enter temperature range.\n", "IR Temperature", min + "-" + max);
            if (string.IsNullOrEmpty(input))
            {
                // A cancelled or empty prompt gives null, and callers leave everything unchanged.
                return null;
            }

            // Since '-' is both the separator and the minus sign, signs are read from position. A
            // leading '-' makes the first number negative, and three dashes in all make the second
            // negative too: "20-30" gives 20 and 30, "-5-10" splits to "", "5", "10" and gives -5
            // and 10, and "-10--5" gives -10 and -5.
            string[] splitText = input.Split('-');
            bool isNeg = input.Substring(0, 1) == "-";
            bool isNegMax = input.Count(f => f == '-') == 3;
            int typedMin, typedMax;
            // The maximum always comes from the last piece, so text without a dash, such as "20",
            // yields 20 for both ends.
            if (int.TryParse(isNeg ? splitText[1] : splitText[0], out typedMin) &&
                int.TryParse(splitText[splitText.Length - 1], out typedMax))
            {
                min = isNeg ? -typedMin : typedMin;
                max = isNegMax ? -typedMax : typedMax;
            }
            return new Tuple<int, int>(min, max);
        }

        //
        // COLORTABLE.
        //

        private void setColorTable(int table)
        {
            // Lock OpenGL.
            if (_display.View3D.LockProducer())
            {
                // The custom slot has no entry in _colorTables, so its 256-entry ramp is built
                // from the panel's ColorRanges, each a list of minimum, maximum and ARGB colour.
                if (table == _colorTables.Count)
                {
                    _customRamp = new byte[768];
                    // The start values are inverted (min 655, max 0) so that the first used range
                    // sets both. Ranges with equal ends are unused and skipped; with no used range
                    // the ramp stays all zero, that is black.
                    int totalMin = 655;
                    int totalMax = 0;

                    foreach (List<int> items in _colorMapToolBar.Settings.ColorRanges)
                    {
                        // Calculate total minimum and total maximum.
                        if (items[0] != items[1])
                        {
                            if (items[0] < totalMin) 
                            {
                                totalMin = items[0];
                            }
                            if (items[1] > totalMax) 
                            {
                                totalMax = items[1];
                            }
                        }
                    }

                    // A second pass is needed because every range is scaled against the overall
                    // bounds found in the first.
                    foreach (List<int> items in _colorMapToolBar.Settings.ColorRanges)
                    {
                        // Apply range.
                        if (items[0] != items[1])
                        {
                            ApplyRange(Color.FromArgb(items[2]), totalMin, totalMax, items[0], items[1]);
                        }
                    }

                    // The finished ramp goes to the lookup texture held by
                    // ColorLookUpTexture.getInstance().
                    ColorLookUpTexture.getInstance().Upload(_customRamp);
                }
                else
                {
                    // Upload new color range to graphics card.
                    ColorLookUpTexture.getInstance().Upload(_colorTables[table].Colours);
                }

                // Update shader.
                if (table == _colorTables.Count - 1)
                {
                    // 8-bit
                    _shaderId = "FalseColoring";
                    // The 8-bit and 16-bit tables reset the panel's total span to 0..655 and the
                    // window to the full 0..1.
                    _colorMapToolBar.SetTotalMinimum(0);
                    _colorMapToolBar.SetTotalMaximum(655);
                    _colorMin = 0.0f;
                    _colorMax = 1.0f;
                }
                else if (table == _colorTables.Count - 2)
                {
                    // 16-bit
                    _shaderId = "16bitColoring";
                    _colorMapToolBar.SetTotalMinimum(0);
                    _colorMapToolBar.SetTotalMaximum(655);
                    _colorMin = 0.0f;
                    _colorMax = 1.0f;
                }
                else
                {
                    // colormap
                    _shaderId = "PseudoColoring";
                    // Ordinary maps and the custom ramp use PseudoColoring with a total span of
                    // 223 to 473 and keep the current window.
                    _colorMapToolBar.SetTotalMinimum(223);
                    _colorMapToolBar.SetTotalMaximum(473);
                }

                // The shader is changed only while the producer lock is held; the release below
                // runs whether or not the lock was obtained.
                _display.View3D.SetShader(_shaderId);
            }
            
            // Release OpenGL.
            _display.View3D.ReleaseProducer();
        }
        
        #endregion
    }
}
