/*
 * Builds and drives the settings and annotation toolbar of the controller and reacts to its
 * controls. CreateInmeterAnnotationToolbar creates the track bars, colour pickers and buttons,
 * then subscribes the handlers below. Each lever-arm handler writes the new value into both
 * _inmeterSettings and _cameraServerConfiguration, then refreshes every GL feature layer renderer
 * and redraws the view. When the camera server configuration changes,
 * LoadValuesFromCameraServerConfiguration copies its values back onto the sliders on the UI
 * thread. The file also owner-draws project combo box items, turns an installed stitching
 * program's setup.pto into per-window meshes and masks, and exposes a measurement-mode event whose
 * subscriber list is updated without locks.
 */
using Core.Controllers.AlsaLia;
using Core.Displays.Interfaces;
using Core.Layers.GenericOverlay;
using Core.Layers.Interfaces;
using Core.Layers.Types;
using Core.Layers.Utils;
using Core.Maps.SMap;
using Core.Models.Interfaces;
using Core.Models.Types;
using Core.Utils.Gis;
using Core.Utils.InstalledPrograms;
using Core.Utils.MeshGenerators;
using Core.Utils.Sessions;
using Core.Utils.Types;
using Core.Utils.UserControls;
using Core.Views.Interfaces;
using Core.Views.OpenGL;
using Core.Visualizers.Interfaces;
using Core.Visualizers.NClickMeasurement;
using Core.Views.OpenGL.LayerRenderers;
using Emgu.CV;
using Emgu.CV.Structure;
using Emgu.Util;
using GeoAPI.Geometries;
using ObneNex.Interfaces;
using log4net;
using NetTopologySuite.Features;
using NetTopologySuite.IO;
using NetTopologySuite.IO.KML;
using OpenTK;
using SharpMap.Data;
using SharpMap.Data.Providers;
using SharpMap.Layers;
using SharpMap.Styles;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Timers;
using System.Windows.Forms;
using System.Xml.Serialization;
using WeifenLuo.WinFormsUI.Docking;
using Core.Visualizers.OrthoProjection;
using Core.Visualizers.Annotations;
using WorkFlow.Operators.Interfaces;
using Core.Utils.FDO.EasyBuilder;
using Core.Visualizers.SurfaceMeasurement;
using Core.Visualizers.SensorData;

namespace ObneNex {
    public partial class ObneNexController : AlsaLia, IObneNexController {

        #region events
        /// <summary>
        /// Owner-draw handler for a combo box whose items are Feature objects. Each item is drawn
        /// as a square colour swatch followed by the feature's "Directory" text. For example, with
        /// Bounds X=0, Y=20, Height=16 the swatch fills (0,20,16,16) and the text starts at x=18.
        /// </summary>
        private void TelvirenProjectDrawItems(object sender, DrawItemEventArgs e) {
            // The background is drawn before the index check, so a call with no item (Index -1)
            // still clears its area.
            e.DrawBackground();
            if (e.Index < 0) {
                return;
            }
            // Every item must be a Feature, or this cast throws.
            Feature f = (Feature)((ComboBox)sender).Items[e.Index];
            IAttributesTable attributes = f.Attributes;
            string directory = (string)attributes["Directory"];
            // Black is the fallback swatch colour whenever the stored colour cannot be fully read.
            Color col = Color.Black;
            try {
                int ca, cr, cg, cb;
                // -1 marks a channel that could not be read. A failed TryParse leaves 0 in the out
                // value, so each line sets -1 again explicitly.
                ca = cr = cg = cb = -1;
                if (!int.TryParse(attributes["COLOR_A"].ToString(), out ca)) ca = -1;
                if (!int.TryParse(attributes["COLOR_R"].ToString(), out cr)) cr = -1;
                if (!int.TryParse(attributes["COLOR_G"].ToString(), out cg)) cg = -1;
                if (!int.TryParse(attributes["COLOR_B"].ToString(), out cb)) cb = -1;
                // All four channels must parse before a colour is built. A single missing or
                // non-numeric channel keeps the swatch black.
                if (ca != -1 && cr != -1 && cg != -1 && cb != -1) {
                    col = Color.FromArgb(ca, cr, cg, cb);
                }
            } catch (Exception) { }

            Brush brush = Brushes.Black;

            // The swatch is square because its width is the item height.
            e.Graphics.FillRectangle(new SolidBrush(col),
                new Rectangle(e.Bounds.X, e.Bounds.Y, e.Bounds.Height, e.Bounds.Height));
            // The text starts two pixels to the right of the swatch.
            e.Graphics.DrawString(directory, ((ComboBox)sender).Font, brush, e.Bounds.X + e.Bounds.Height + 2, e.Bounds.Y);
        }

        /// <summary>
        /// Generates a mesh and a mask for every camera window from setup.pto, which sits in the
        /// folder of the current file. The setup.pto file is read through the first installed copy
        /// of the stitching program that has bin\pano_trafo.exe. If a blendingSupporter is given,
        /// it receives each mask as well. The windows come from _cameraServerConfiguration,
        /// flattened across all camera servers in server order. That order is the index j used
        /// below.
        /// </summary>
        private void ProcessHuginPTO(Core.Views.Interfaces.ISupportBlending blendingSupporter, CameraServerConfiguration csc) {
            List<CameraWindow> windows = _cameraServerConfiguration.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows).ToList();

            Core.Utils.InstalledPrograms.InstalledPrograms _IP = Core.Utils.InstalledPrograms.InstalledPrograms.Instance();
            // Search can return several installed entries, and they are tried in the returned
            // order.
            List<string> hugins = _IP.Search("Hugin");
            string ptofile = Path.GetDirectoryName(base.CurrentFile) + "\\setup.pto";

            bool found = false;
            int i = 0;
            FileInfo pano_trafo = null;
            // Stops at the first install directory whose bin folder contains the executable. If
            // none has it, the loop ends after all entries and found stays false. An empty search
            // result skips the loop entirely.
            while (!(i == hugins.Count) && !found) {
                String hugin_location = _IP.InstallDir(hugins[i]);
                pano_trafo = new FileInfo(Path.Combine(hugin_location, "bin\\pano_trafo.exe"));
                i++;
                if (pano_trafo.Exists)
                    found = true;
            }
            // Without an executable nothing is changed and the user is only told with a message
            // box.
            if (found) {
                HuginMeshGenerator mesher = new HuginMeshGenerator(ptofile, pano_trafo.FullName);
                // The stitching data is used only when its camera count equals the number of
                // windows. Otherwise no window is touched.
                if (PerformHuginPTOTest(mesher, csc)) {
                    for (int j = 0; j < windows.Count; j++) {
                        // Windows still using the older blending parameters are converted first,
                        // so that UpdateMask works on up-to-date parameters.
                        if (!windows[j].UsesNewBlendingParameters()) {
                            UpdateBlendingParameters(windows[j]);
                        }
                        UpdateMask(windows[j], _cameraServerConfiguration);
                        // The mask is handed to the blending supporter as raw image data plus its
                        // width and height, keyed by the window's stream index.
                        if (blendingSupporter != null)
                            blendingSupporter.SetMask(windows[j].StreamIndex,
                                windows[j].Mask.MIplImage.imageData,
                                windows[j].Mask.Width,
                                windows[j].Mask.Height);
                        // The window's position j in the flattened list is used as the camera
                        // index in the stitching data, with a 32 by 32 grid.
                        windows[j].Mesh = mesher.Generate(j, 32, 32);
                    }
                    // The suffix is appended on each successful run, so running this twice adds it
                    // twice.
                    _cameraServerConfiguration.Description += " - stitched by hugin";

                } else {
                    MessageBox.Show("Could not Perform Hugin, make sure you have the correct hsf/hugin combination");
                }
            } else {
                MessageBox.Show("Could not find Hugin on system, try to install from http://hugin.sourceforge.net/download/");
            }
        }

        /// <summary>
        /// Returns true only when the generator reports exactly as many cameras as there are
        /// windows across all camera servers of _cameraServerConfiguration. The camera counts are
        /// the only thing compared.
        /// </summary>
        private bool PerformHuginPTOTest(HuginMeshGenerator hmg, CameraServerConfiguration csc) {
            if (hmg.NumCams() != _cameraServerConfiguration.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows).Count()) {
                return false;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Backing field of the MeasurementModeChanged event. It is null while no handler is
        /// subscribed.
        /// </summary>
        private MeasurementModeChangedHandler _measurementModeChanged;

        /// <summary>
        /// The add and remove accessors replace the handler list without a lock. Each one builds a
        /// new combined delegate and publishes it with Interlocked.CompareExchange. If another
        /// thread changed the field in the meantime, the loop retries with the value it found.
        /// </summary>
        public event MeasurementModeChangedHandler MeasurementModeChanged {
            add {
                MeasurementModeChangedHandler handler = _measurementModeChanged;
                MeasurementModeChangedHandler initialHandler;
                do {
                    initialHandler = handler;
                    MeasurementModeChangedHandler newHandler = (MeasurementModeChangedHandler)System.Delegate.Combine(initialHandler, value);
                    // CompareExchange returns the value that was in the field. If it is not the
                    // snapshot the new list was built from, another subscription won the race and
                    // the loop rebuilds.
                    handler = System.Threading.Interlocked.CompareExchange(ref _measurementModeChanged, newHandler, initialHandler);
                } while (handler != initialHandler);
            }
            remove {
                MeasurementModeChangedHandler handler = _measurementModeChanged;
                MeasurementModeChangedHandler initialHandler;
                do {
                    initialHandler = handler;
                    // Delegate.Remove returns null when the last handler goes, which sets the
                    // field back to null.
                    MeasurementModeChangedHandler newHandler = (MeasurementModeChangedHandler)System.Delegate.Remove(initialHandler, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref _measurementModeChanged, newHandler, initialHandler);
                } while (handler != initialHandler);
            }
        }
        /// <summary>
        /// Builds the path of inmeter.xml, which lies next to the currently loaded file, by string
        /// concatenation with a backslash.
        /// </summary>
        private string GetInMeterSettingsFileName() {
            return Path.GetDirectoryName(base.CurrentFile) + @"\inmeter.xml";
        }

        /// <summary>
        /// Builds the toolbar drop-downs and subscribes all handlers used in this file. Each slider
        /// starts from the matching _inmeterSettings value.
        /// </summary>
        private void CreateInmeterAnnotationToolbar() {
            _display.InjectToolStripMenuItems += new EventHandler<Core.Displays.Interfaces.InjectToolStripMenuItemsEventArgs>(_display_InjectToolStripMenuItems);
            // Set before the camera height slider is created, so that slider starts at 2.4.
            _inmeterSettings.CameraHeight = 2.4M;
            string _inmeterSettingsFileName = GetInMeterSettingsFileName();
            InitializeInmeterToolbarComponent();


            _ltbYaw = new LabelledTrackBar();
            // Yaw covers a full turn, -180 to 180, in steps of 0.01.
            _ltbYaw.Init("yaw", _inmeterSettings.Yaw, -180M, 180M, 0.01M);
            _ltbYaw.ValueChanged += new System.EventHandler(ltbYaw_ValueChanged);
            ToolStripControlHost tlhYaw = new
            ToolStripControlHost(_ltbYaw);

            _ltbPitch = new LabelledTrackBar();
            // Pitch and roll are limited to -90 to 90.
            _ltbPitch.Init("pitch", _inmeterSettings.Pitch, -90M, 90M, 0.01M);
            _ltbPitch.ValueChanged += new System.EventHandler(ltbPitch_ValueChanged);
            ToolStripControlHost tlhPitch = new
            ToolStripControlHost(_ltbPitch);


            _ltbRoll = new LabelledTrackBar();
            _ltbRoll.Init("roll", _inmeterSettings.Roll, -90M, 90M, 0.01M);
            _ltbRoll.ValueChanged += new System.EventHandler(ltbRoll_ValueChanged);
            ToolStripControlHost tlhRoll = new
            ToolStripControlHost(_ltbRoll);


            _ltbCamHeight = new LabelledTrackBar();
            // Camera height ranges from 0 to 15.
            _ltbCamHeight.Init("cam h", _inmeterSettings.CameraHeight, 0.0M, 15, 0.01M);
            _ltbCamHeight.ValueChanged += new System.EventHandler(ltbCamHeight_ValueChanged);
            ToolStripControlHost tlhCamHeight = new
            ToolStripControlHost(_ltbCamHeight);

            // Unlike the other sliders this one is only a local variable.
            // LoadValuesFromCameraServerConfiguration therefore never resets it, and only its
            // ValueChanged handler reaches it afterwards.
            LabelledTrackBar _ltbTimeShift = new LabelledTrackBar();
            _ltbTimeShift.Init("timeshift", _inmeterSettings.TimeShift, -900, 900, 0.1M);
            _ltbTimeShift.ValueChanged += new EventHandler(ltbTimeShift_ValueChanged);
            ToolStripControlHost tlhTimeShift = new ToolStripControlHost(_ltbTimeShift);

            _ltbLeverArmX = new LabelledTrackBar();
            // The three lever-arm sliders use the same range, -5 to 5, with a finer step of 0.001.
            _ltbLeverArmX.Init("lev.arm X", _inmeterSettings.LeverArmX, -5.0M, 5.0M, 0.001M);
            _ltbLeverArmX.ValueChanged += new EventHandler(ltbLeverArmX_ValueChanged);
            ToolStripControlHost tlhLeverArmX = new ToolStripControlHost(_ltbLeverArmX);

            _ltbLeverArmY = new LabelledTrackBar();
            _ltbLeverArmY.Init("lev.arm Y", _inmeterSettings.LeverArmY, -5.0M, 5.0M, 0.001M);
            _ltbLeverArmY.ValueChanged += new EventHandler(ltbLeverArmY_ValueChanged);
            ToolStripControlHost tlhLeverArmY = new ToolStripControlHost(_ltbLeverArmY);

            _ltbLeverArmZ = new LabelledTrackBar();
            _ltbLeverArmZ.Init("lev.arm Z", _inmeterSettings.LeverArmZ, -5.0M, 5.0M, 0.001M);
            _ltbLeverArmZ.ValueChanged += new EventHandler(ltbLeverArmZ_ValueChanged);
            ToolStripControlHost tlhLeverArmZ = new ToolStripControlHost(_ltbLeverArmZ);

            ToolStripSeparator sepSettings1 = new ToolStripSeparator();
            // AutoSize is switched off so the fixed 149 by 4 size takes effect.
            sepSettings1.AutoSize = false;
            sepSettings1.Size = new Size(149, 4);

            ToolStripSeparator sepSettings2 = new ToolStripSeparator();
            sepSettings2.AutoSize = false;
            sepSettings2.Size = new Size(149, 4);


            CheckBox cbShowCursor = new CheckBox();
            cbShowCursor.Text = "show cursor position";
            // Starts checked. The cursor renderer's visibility only changes once the box is
            // toggled, through cbShowCursor_CheckedChanged.
            cbShowCursor.Checked = true;
            cbShowCursor.CheckedChanged += new System.EventHandler(cbShowCursor_CheckedChanged);
            cbShowCursor.AutoSize = false;
            cbShowCursor.Anchor = ((AnchorStyles)((AnchorStyles.Left | AnchorStyles.Right)));
            cbShowCursor.TextAlign = ContentAlignment.MiddleCenter;
            cbShowCursor.Location = new Point(3, 3);

            ToolStripControlHost cbShowCursorHost = new ToolStripControlHost(cbShowCursor);
            cbShowCursorHost.Padding = new Padding(3, 0, 3, 0);



            // A fresh drop-down is assigned before items are added. The order of the adds below is
            // the order shown: orientation, then height and time shift, then lever arm, then the
            // cursor checkbox.
            tsbSettings.DropDown = new ToolStripDropDown();
            tsbSettings.DropDownItems.Add(tlhYaw);
            tsbSettings.DropDownItems.Add(tlhPitch);
            tsbSettings.DropDownItems.Add(tlhRoll);
            tsbSettings.DropDownItems.Add(sepSettings1);
            tsbSettings.DropDownItems.Add(tlhCamHeight);
            tsbSettings.DropDownItems.Add(tlhTimeShift);
            tsbSettings.DropDownItems.Add(sepSettings2);
            tsbSettings.DropDownItems.Add(tlhLeverArmX);
            tsbSettings.DropDownItems.Add(tlhLeverArmY);
            tsbSettings.DropDownItems.Add(tlhLeverArmZ);
            tsbSettings.DropDownItems.Add(cbShowCursorHost);

            // The add-line options hold two pickers: line colour and text colour. Both write into
            // the "LineString" drawing options of every GL feature layer renderer.
            LabelledColorComboBox lineColorControlAddLine = new LabelledColorComboBox();
            lineColorControlAddLine.Init("line color", Color.LightGreen, 0.10M);
            lineColorControlAddLine.ColorChanged +=
                new LabelledColorComboBox.ColorChangedDelegate(lineColorControlAddLine_ColorChanged);
            ToolStripControlHost lineColorControlHostAddLine = new ToolStripControlHost(lineColorControlAddLine);

            LabelledColorComboBox lineTextColorControlAddLine = new LabelledColorComboBox();
            lineTextColorControlAddLine.Init("text color", Color.White, 0.10M);
            lineTextColorControlAddLine.ColorChanged +=
                new LabelledColorComboBox.ColorChangedDelegate(lineTextColorControlAddLine_ColorChanged);
            ToolStripControlHost lineTextColorControlHostAddLine = new ToolStripControlHost(lineTextColorControlAddLine);

            tsbAddLineOptions.DropDown = new ToolStripDropDown();
            tsbAddLineOptions.DropDownItems.Add(lineColorControlHostAddLine);
            tsbAddLineOptions.DropDownItems.Add(lineTextColorControlHostAddLine);


            // The multiline colour picker is created and subscribed, but none of the drop-downs
            // built in this method contains its host.
            LabelledColorComboBox lineColorControlAddMultiline = new LabelledColorComboBox();
            lineColorControlAddMultiline.Init("line color", Color.LightGreen, 0.10M);
            lineColorControlAddMultiline.ColorChanged +=
                new LabelledColorComboBox.ColorChangedDelegate(lineColorControlAddMultiline_ColorChanged);
            ToolStripControlHost lineColorControlHostAddMultiline = new ToolStripControlHost(lineColorControlAddMultiline);

            // The three polygon pickers all edit the "Polygon" drawing options: line, fill and
            // text colour.
            LabelledColorComboBox lineColorControlAddPolygon = new LabelledColorComboBox();
            lineColorControlAddPolygon.Init("line color", Color.Yellow, 0.06M);
            lineColorControlAddPolygon.ColorChanged +=
                new LabelledColorComboBox.ColorChangedDelegate(lineColorControlAddPolygon_ColorChanged);
            LabelledColorComboBox fillColorControlAddPolygon = new LabelledColorComboBox();
            fillColorControlAddPolygon.Init("fill color", Color.LightGreen, 0.25M);
            fillColorControlAddPolygon.ColorChanged +=
                new LabelledColorComboBox.ColorChangedDelegate(fillColorControlAddPolygon_ColorChanged);
            LabelledColorComboBox textColorControlAddPolygon = new LabelledColorComboBox();
            textColorControlAddPolygon.Init("text color", Color.White, 0.10M);
            textColorControlAddPolygon.ColorChanged +=
                new LabelledColorComboBox.ColorChangedDelegate(textColorControlAddPolygon_ColorChanged);

            ToolStripControlHost lineColorControlHostAddPolygon = new ToolStripControlHost(lineColorControlAddPolygon);
            ToolStripControlHost fillColorControlHostAddPolygon = new ToolStripControlHost(fillColorControlAddPolygon);
            ToolStripControlHost textColorControlHostAddPolygon = new ToolStripControlHost(textColorControlAddPolygon);

            tsbAddPolygonOptions.DropDown = new ToolStripDropDown();
            tsbAddPolygonOptions.DropDownItems.Add(lineColorControlHostAddPolygon);
            tsbAddPolygonOptions.DropDownItems.Add(fillColorControlHostAddPolygon);
            tsbAddPolygonOptions.DropDownItems.Add(textColorControlHostAddPolygon);

            // Restore, delete, clone and multiple-edit buttons start disabled.
            tsbRestoreGeometry.Enabled = false;
            tsbDeleteGeometry.Enabled = tsbCloneGeometry.Enabled = false;
            tsbMultipleEditSession.Enabled = false;
            tsbDeleteGeometry.Click += new EventHandler(tsbDeleteGeometry_Click);
            tsbCloneGeometry.Click += new EventHandler(tsbCloneGeometry_Click);
            tsbRestoreGeometry.Click += new EventHandler(tsbRestoreGeometry_Click);
            tsbUndoDeleteButton.Click += new EventHandler(tsbUndoDeleteButton_Click);
            tsbMultipleEditSession.Click += new EventHandler(tsbMultipleEditSession_Click);
            tsbShowCurrentSelection.Click += new EventHandler(tsbShowCurrentSelection_Click);
            // Selection changes are routed to the annotation handler, which receives the selection
            // manager's own event arguments.
            _selectionManager.SelectedFeaturesChanged +=
                new EventHandler<ObneNex.Interfaces.SelectedFeaturesChangedEventArgs>(OnSelectionManagerSelectedFeaturesChangedInmeter);

            tsbExport.Click += new EventHandler(tsbExport_Click);

            // Display events are subscribed only when a display exists. Without one these toolbar
            // states are never refreshed from view or render mode changes.
            if (base.Display != null) {
                base.Display.RenderModeChangedEvent += Display_RenderModeChangedEvent;
            }

            if (base.Display != null) {
                base.Display.ViewModeChangedEvent += new ViewModeChangedDelegate(Display_ViewModeChangedEvent);
            }

            // Any change of camera server configuration copies its stored values back onto the
            // sliders.
            this.CameraServerConfigurationChanged += new EventHandler(ObneNexController_CameraServerConfigurationChanged);
        }

        private void ObneNexController_CameraServerConfigurationChanged(object sender, EventArgs e) {
            LoadValuesFromCameraServerConfiguration();
        }

        /// <summary>
        /// Copies orientation, camera height and lever arm from _cameraServerConfiguration onto the
        /// matching sliders. A null value puts its slider at 0. When called off the UI thread it
        /// queues itself on MainForm with BeginInvoke and returns at once, so the sliders are only
        /// set on the UI thread.
        /// </summary>
        private void LoadValuesFromCameraServerConfiguration() {
            if (this.MainForm.InvokeRequired) {
                this.MainForm.BeginInvoke((Action)(() => {
                    LoadValuesFromCameraServerConfiguration();
                }));
                return;
            }
            // With no configuration loaded the sliders keep their current values.
            if (_cameraServerConfiguration != null) {
                if (_cameraServerConfiguration.CameraHeight != null) {
                    // The configuration values are nullable and are converted to decimal only
                    // after the null check.
                    _ltbCamHeight.Value = (decimal)_cameraServerConfiguration.CameraHeight;
                } else {
                    _ltbCamHeight.Value = 0;
                }
                if (_cameraServerConfiguration.GlobalRoll != null) {
                    _ltbRoll.Value = (decimal)_cameraServerConfiguration.GlobalRoll;
                } else {
                    _ltbRoll.Value = 0;
                }
                if (_cameraServerConfiguration.GlobalPitch != null) {
                    _ltbPitch.Value = (decimal)_cameraServerConfiguration.GlobalPitch;
                } else {
                    _ltbPitch.Value = 0;
                }
                if (_cameraServerConfiguration.GlobalYaw != null) {
                    _ltbYaw.Value = (decimal)_cameraServerConfiguration.GlobalYaw;
                } else {
                    _ltbYaw.Value = 0;
                }
                if (_cameraServerConfiguration.LeverArmX != null) {
                    _ltbLeverArmX.Value = (decimal)_cameraServerConfiguration.LeverArmX;
                } else {
                    _ltbLeverArmX.Value = 0;
                }
                if (_cameraServerConfiguration.LeverArmY != null) {
                    _ltbLeverArmY.Value = (decimal)_cameraServerConfiguration.LeverArmY;
                } else {
                    _ltbLeverArmY.Value = 0;
                }
                if (_cameraServerConfiguration.LeverArmZ != null) {
                    _ltbLeverArmZ.Value = (decimal)_cameraServerConfiguration.LeverArmZ;
                } else {
                    _ltbLeverArmZ.Value = 0;
                }
                // The global yaw, pitch and roll are passed on only when the _inmeterControls are
                // present.
                if (_inmeterControls != null) {
                    UpdateGlobalYawPitchRoll(_cameraServerConfiguration);
                }
            }
        }

        /// <summary>
        /// Adds the settings button to the items the display injects into its tool strip.
        /// </summary>
        void _display_InjectToolStripMenuItems(object sender, Core.Displays.Interfaces.InjectToolStripMenuItemsEventArgs e) {
            e.Items.Add(tsbSettings);
        }

        /// <summary>
        /// Only acts while a camera server configuration is loaded. Otherwise the slider moves but
        /// neither settings nor configuration change. The sender is taken to be the
        /// LabelledTrackBar that raised the event.
        /// </summary>
        private void ltbLeverArmX_ValueChanged(object sender, EventArgs e) {
            if (_cameraServerConfiguration != null) {
                _inmeterSettings.LeverArmX = (sender as LabelledTrackBar).Value;
                _cameraServerConfiguration.LeverArmX = _inmeterSettings.LeverArmX;
                UpdateAllLayerRenderersAndDisplay();
            }
        }

        /// <summary>
        /// Raises MeasurementModeChanged with this controller as sender and the new mode in the
        /// arguments. Nothing happens while no handler is subscribed.
        /// </summary>
        private void OnMeasurementModeChanged(MeasurementMode mode) {
            if (_measurementModeChanged != null) {
                _measurementModeChanged(this, new MeasurementModeChangedEventArgs { Mode = mode });
            }
        }

        /// <summary>
        /// Refreshes the position provider first, so renderers pick up the new lever arm and
        /// orientation. Then it updates each GL feature layer renderer of the display and redraws.
        /// </summary>
        private void UpdateAllLayerRenderersAndDisplay() {
            UpdatePositionProvider();
            ILayerRendererProvider provider = (Display as ICanRenderLayers).RendererProvider;
            try {
                // The renderer set comes from the mediator's manager inside a using block, so the
                // handle is disposed even if an update throws.
                using (var renderers = _mediator.LayerRendererManager.Get(provider)) {
                    renderers.Renderers.OfType<GLFeatureLayerRenderer>().ToList().ForEach(x => UpdateLayerRenderer(x));
                }
            } catch (Exception e) {
                Console.WriteLine(e);
            }
            base.Display.View.RenderDisplay();
        }

        /// <summary>
        /// Sets the Interactive flag on every GL feature layer renderer of the display. It handles
        /// failures the same way as UpdateAllLayerRenderersAndDisplay and redraws afterwards.
        /// </summary>
        private void SetGLFeatureLayersInteractive(bool active) {
            ILayerRendererProvider provider = (Display as ICanRenderLayers).RendererProvider;
            try {
                using (var renderers = _mediator.LayerRendererManager.Get(provider)) {
                    renderers.Renderers.OfType<GLFeatureLayerRenderer>().ToList().ForEach(x => { x.Interactive = active; });
                }
            } catch (Exception e) {
                Console.WriteLine(e);
            }
            base.Display.View.RenderDisplay();
        }

        /// <summary>
        /// Same flow as the X handler, for the Y component of the lever arm.
        /// </summary>
        private void ltbLeverArmY_ValueChanged(object sender, EventArgs e) {
            if (_cameraServerConfiguration != null) {
                _inmeterSettings.LeverArmY = (sender as LabelledTrackBar).Value;
                _cameraServerConfiguration.LeverArmY = _inmeterSettings.LeverArmY;
                UpdateAllLayerRenderersAndDisplay();
            }
        }
        /// <summary>
        /// Same flow as the X handler, for the Z component of the lever arm.
        /// </summary>
        private void ltbLeverArmZ_ValueChanged(object sender, EventArgs e) {
            if (_cameraServerConfiguration != null) {
                _inmeterSettings.LeverArmZ = (sender as LabelledTrackBar).Value;
                _cameraServerConfiguration.LeverArmZ = _inmeterSettings.LeverArmZ;
                UpdateAllLayerRenderersAndDisplay();
            }
        }


        /// <summary>
        /// Every colour handler from here on follows the same steps. It reads the drawing options
        /// for one geometry type from each GL feature layer renderer, changes one colour, writes
        /// the options back with SetDrawingOptions, and redraws. Renderers that return no options
        /// for that type are skipped. Here the text colour of "Polygon" changes.
        /// </summary>
        private void textColorControlAddPolygon_ColorChanged(object sender) {
            // These handlers take the renderers from LayerRendererManager with _display's
            // provider, not through the mediator used by the slider handlers.
            using (var renderers = LayerRendererManager.Get(_display.RendererProvider))
            foreach (GLFeatureLayerRenderer renderer in renderers.Renderers.OfType<GLFeatureLayerRenderer>()) {
                DrawingOptions options = renderer.GetDrawingOptions("Polygon");
                if (options != null) {
                    // The colour includes its alpha channel.
                    options.TextColor = (sender as LabelledColorComboBox).SelectedColorWithAlpha;
                    renderer.SetDrawingOptions("Polygon", options);
                }
            }
            base.Display.View.RenderDisplay();
        }

        /// <summary>
        /// Sets the text colour of the "LineString" options.
        /// </summary>
        private void lineTextColorControlAddLine_ColorChanged(object sender) {
            using (var renderers = LayerRendererManager.Get(_display.RendererProvider))
            foreach (GLFeatureLayerRenderer renderer in renderers.Renderers.OfType<GLFeatureLayerRenderer>()) {
                DrawingOptions options = renderer.GetDrawingOptions("LineString");
                if (options != null) {
                    options.TextColor = (sender as LabelledColorComboBox).SelectedColorWithAlpha;
                    renderer.SetDrawingOptions("LineString", options);
                }
            }
            base.Display.View.RenderDisplay();
        }

        /// <summary>
        /// Shows or hides the first cursor layer renderer according to the checkbox. Any exception,
        /// including one raised when no cursor renderer exists, is logged to the console, and the
        /// display is redrawn either way.
        /// </summary>
        private void cbShowCursor_CheckedChanged(object sender, EventArgs e) {
            ILayerRendererProvider provider = null;
            try {
                provider = (Display as ICanRenderLayers).RendererProvider;
                using (var renderers = _mediator.LayerRendererManager.Get(provider)) {
                    CursorLayerRenderer cursorRenderer = renderers.Renderers.OfType<CursorLayerRenderer>().FirstOrDefault();
                    cursorRenderer.Visible = (sender as CheckBox).Checked;
                }
            } catch (Exception e2) {
                Console.WriteLine(e2);
            }
            base.Display.View.RenderDisplay();
        }

        /// <summary>
        /// Sets the fill colour of the "Polygon" options.
        /// </summary>
        private void fillColorControlAddPolygon_ColorChanged(object sender) {
            using (var renderers = LayerRendererManager.Get(_display.RendererProvider))
            foreach (GLFeatureLayerRenderer renderer in renderers.Renderers.OfType<GLFeatureLayerRenderer>()) {
                DrawingOptions options = renderer.GetDrawingOptions("Polygon");
                if (options != null) {
                    options.FillColor = (sender as LabelledColorComboBox).SelectedColorWithAlpha;
                    renderer.SetDrawingOptions("Polygon", options);
                }
            }
            base.Display.View.RenderDisplay();
        }

        /// <summary>
        /// Sets the line colour of the "Polygon" options.
        /// </summary>
        private void lineColorControlAddPolygon_ColorChanged(object sender) {
            using (var renderers = LayerRendererManager.Get(_display.RendererProvider))
            foreach (GLFeatureLayerRenderer renderer in renderers.Renderers.OfType<GLFeatureLayerRenderer>()) {
                DrawingOptions options = renderer.GetDrawingOptions("Polygon");
                if (options != null) {
                    options.LineColor = (sender as LabelledColorComboBox).SelectedColorWithAlpha;
                    renderer.SetDrawingOptions("Polygon", options);
                }
            }
            base.Display.View.RenderDisplay();
        }

        /// <summary>
        /// Sets the line colour of the "LineString" options.
        /// </summary>
        private void lineColorControlAddLine_ColorChanged(object sender) {
            using (var renderers = LayerRendererManager.Get(_display.RendererProvider))
            foreach (GLFeatureLayerRenderer renderer in renderers.Renderers.OfType<GLFeatureLayerRenderer>()) {
                DrawingOptions options = renderer.GetDrawingOptions("LineString");
                if (options != null) {
                    options.LineColor = (sender as LabelledColorComboBox).SelectedColorWithAlpha;
                    renderer.SetDrawingOptions("LineString", options);
                }
            }
            base.Display.View.RenderDisplay();
        }

        /// <summary>
        /// Sets the line colour of the "MultiLineString" options.
        /// </summary>
        private void lineColorControlAddMultiline_ColorChanged(object sender) {
            using (var renderers = LayerRendererManager.Get(_display.RendererProvider))
            foreach (GLFeatureLayerRenderer renderer in renderers.Renderers.OfType<GLFeatureLayerRenderer>()) {
                DrawingOptions options = renderer.GetDrawingOptions("MultiLineString");
                if (options != null) {
                    options.LineColor = (sender as LabelledColorComboBox).SelectedColorWithAlpha;
                    renderer.SetDrawingOptions("MultiLineString", options);
                }
            }
            base.Display.View.RenderDisplay();
        }
        /// <summary>
        /// A view mode change and a render mode change both recompute which toolbar items are
        /// enabled.
        /// </summary>
        void Display_ViewModeChangedEvent(string mode) {
            UpdateToolStripEnabledState();
        }

        void Display_RenderModeChangedEvent(Core.Views.Interfaces.RenderMode newRenderMode) {
            UpdateToolStripEnabledState();
        }
    }
}
