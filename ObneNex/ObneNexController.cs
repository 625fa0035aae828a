/*
 * Handles two parts of the controller: annotation editing and an inmeter panel. For annotations,
 * InitializeAnnotationsController registers auto-fill methods and subscribes handlers. A form's
 * measurement request sets the measurement manager's drawing mode, and the finished geometry is
 * passed back to whichever annotation form is open. For the inmeter, SetInmeter builds a panel of
 * knobs the first time it is enabled, then shows or hides its dock content. Changing a knob writes
 * global yaw, pitch, roll or camera height into the shared _cameraServerConfiguration, or sends a
 * GPS time offset to the storage client, and then reloads the global parameters.
 * UpdateGlobalYawPitchRoll copies configuration values into the knobs without setting off those
 * writes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Core.Controllers.AlsaLia;
using Core.Layers.Interfaces;
using Core.Layers.Types;
using Core.Layers.Utils;
using Core.Maps.SMap.LayerRenderers;
using Core.Models;
using Core.Models.Types;
using Core.Utils.GenericHelpForms;
using Core.Utils.OpenGL.Colours.ColourRamps;
using Core.Utils.Sessions;
using Core.Utils.Types;
using Core.Utils.UserControls;
using Core.Utils.ViewDirectionControl;
using Core.Views.OpenGL;
using Core.Views.OpenGL.LayerRenderers;

using Telviren.SDK.Interfaces;

using ObneNex.Interfaces;
using WeifenLuo.WinFormsUI.Docking;
using Ninject;


namespace ObneNex
{
    using ILayer = Core.Layers.Interfaces.ILayer;

    /// <summary>
    /// Extends the base application controller class with Player specific stuff.
    /// </summary>
    public partial class ObneNexController : AlsaLia, IObneNexController
    {
        #region Inmeter Variables
        /// <summary>
        /// Inmeter panel state. The area, knobs and axis checkbox are used without null checks by
        /// InitGlobalYawPitchRollPanel, so _cpaInmeter and _cbShowAxis must already exist before
        /// the panel is first built.
        /// </summary>
        private CollapsiblePanelArea _cpaInmeter;
        private GroupedLabelledKnobControl _inmeterControls;
        private CheckBox _cbShowAxis;
        private IDockContent _inMeterDockContent;
        /// <summary>
        /// Dock state applied each time the inmeter panel is shown. Hiding the panel does not
        /// change this field, so showing it again always goes back to this state, which is
        /// DockBottom by default.
        /// </summary>
        private DockState _inMeterDockState = DockState.DockBottom;
        private InMeterSettings _inmeterSettings;
        private readonly IInMeterOptionsProvider _inmeterOptionsProvider;
        #endregion

        #region Annotations

        /// <summary>
        /// The open annotation form, or null when none is open. The FormClosed handler sets it to
        /// null, and the measurement-completed handler uses that null to drop results.
        /// </summary>
        private ConfigurableGUIForm _annotationForm;

        /// <summary>
        /// Gets or sets the layer entities manager.
        /// </summary>
        [Inject]
        public ILayerEntitiesManager LayerEntitiesManager { get; set; }

        /// <summary>
        /// Set by InitializeAnnotationsController. The auto-fill registrations there go through
        /// this property.
        /// </summary>
        public IAutoFillMethodManager AutoFillMethodManager { get; set; }

        private IMeasurementManager _measurementManager;
        /// <summary>
        /// Holds the last number reported by a form's SnapShotStartNumberChanged event.
        /// </summary>
        private int _snapshotStartNumber;
        private Dictionary<string, List<string>> _fieldsToCopyPerLayer;
        private IObneNexController _controller;

        /// <summary>
        /// Stores the controller and managers and subscribes to measurement completion and
        /// current-file changes. It then registers the auto-fill methods by name. The five Geometry
        /// entries for length, width, area, height and COG pass false as a third argument, unlike
        /// Recording, FrameNumber, Geometry:GetUnits and Geometry:GetAmount. Each call adds one
        /// more event subscription, so the handlers run once for every time this method has been
        /// called.
        /// </summary>
        private void InitializeAnnotationsController(IMeasurementManager measurementManager, IAutoFillMethodManager autoFillManager, IObneNexController controller)
        {
            _controller = controller;

            AutoFillMethodManager = autoFillManager;

            _measurementManager = measurementManager;
            _measurementManager.MeasurementCompleted += new EventHandler<MeasurementCompletedEventArgs>(_measurementManager_MeasurementCompleted);

            CurrentFileChanged += OnAnnotationPopupCurrentFileChanged;

            AutoFillMethodManager.RegisterAutoFillMethod("Recording", AF_Recording);
            AutoFillMethodManager.RegisterAutoFillMethod("FrameNumber", AF_FrameNumber);
            AutoFillMethodManager.RegisterAutoFillMethod("Geometry:Length", AF_GEOMETRY_LENGTH, false);
            AutoFillMethodManager.RegisterAutoFillMethod("Geometry:Width", AF_GEOMETRY_WIDTH, false);
            AutoFillMethodManager.RegisterAutoFillMethod("Geometry:Area", AF_GEOMETRY_AREA, false);
            AutoFillMethodManager.RegisterAutoFillMethod("Geometry:Height", AF_GEOMETRY_HEIGHT, false);
            AutoFillMethodManager.RegisterAutoFillMethod("Geometry:COG", AF_GEOMETRY_COG, false);
            AutoFillMethodManager.RegisterAutoFillMethod("Geometry:GetUnits", AF_GEOMETRY_GETUNITS);
            AutoFillMethodManager.RegisterAutoFillMethod("Geometry:GetAmount", AF_GEOMETRY_GETAMOUNT);
        }

        /// <summary>
        /// Passes the finished measurement back to the open form. A cancelled measurement, or one
        /// whose feature is null, is passed as null so the form still gets an answer. If no form is
        /// open, the result is dropped.
        /// </summary>
        private void _measurementManager_MeasurementCompleted(object sender, MeasurementCompletedEventArgs e)
        {
            if (_annotationForm != null)
            {
                _annotationForm.SupplyMeasurement(e.Cancelled ? null : e.Feature?.Geometry);
            }
        }

        /// <summary>
        /// Reloads the layer entities for the new current file, so annotation data follows the
        /// loaded file.
        /// </summary>
        private void OnAnnotationPopupCurrentFileChanged(object sender, EventArgs args)
        {
            LayerEntitiesManager.LoadLayerEntities(CurrentFile);
        }

        /// <summary>
        /// Maps the requested attribute type to a drawing mode. A length gives a line, a height
        /// gives a single point and an area gives a polygon. Any other type falls back to a line,
        /// so a request never leaves the mode unchanged.
        /// </summary>
        private void _annotationForm_MeasurementRequested(object sender, MeasurementRequestedEventArgs e)
        {
            switch (e.MeasurementType)
            {
                case AttributeType.LengthMeasurement:
                    _measurementManager.MeasurementMode = MeasurementMode.Line;
                    break;
                case AttributeType.HeightMeasurement:
                    _measurementManager.MeasurementMode = MeasurementMode.Point;
                    break;
                case AttributeType.AreaMeasurement:
                    _measurementManager.MeasurementMode = MeasurementMode.Polygon;
                    break;
                default:
                    _measurementManager.MeasurementMode = MeasurementMode.Line;
                    break;
            }
        }
        /// <summary>
        /// If the form closes in the middle of a measurement, the manager's mode is set back to
        /// None so it stops capturing input for a form that no longer exists. The field is then
        /// cleared so later completions are ignored.
        /// </summary>
        private void _annotationForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (_annotationForm.IsMeasuring)
            {
                _measurementManager.MeasurementMode = MeasurementMode.None;
            }
            _annotationForm = null;
        }

        /// <summary>
        /// The sender is cast directly to ConfigurableGUIForm, so any other sender throws. A layer
        /// that is not an IEditLayer and a form with no feature both produce the same "not
        /// editable" message. The success or failure reported afterwards comes from
        /// FeatureUtilities.CloneFeature's return value.
        /// </summary>
        private void form_CloneClicked(object sender, EventArgs e)
        {
            ConfigurableGUIForm form = (ConfigurableGUIForm)sender;
            IEditLayer layer = form.LayerBeingEdited as IEditLayer;

            if (layer == null || form.Feature == null)
            {
                MessageBox.Show("Could not clone feature, layer is not editable");
                return;
            }

            if (FeatureUtilities.CloneFeature(form.Feature, layer))
            {
                MessageBox.Show("Feature cloned successfully!");
            }
            else
            {
                MessageBox.Show("Cloning feature failed", "Error");
            }
        }

        /// <summary>
        /// Adds suggestions taken from the features already in the layer. Values of the attribute
        /// named by the description's display name are collected, nulls removed, converted to
        /// strings and made distinct. They are appended after whatever e.Values already holds,
        /// without checking against those existing entries.
        /// </summary>
        private void form_AutoCompleteValuesRequested(object sender, AutoCompleteValuesRequestedEventArgs e)
        {
            // Add any values from currently loaded layer
            List<string> values = e.Layer.FeatureCollection.CollectAttributeValues(e.Description.DisplayName).Where(x => x != null).Select(x => x.ToString()).Distinct().ToList();
            e.Values.AddRange(values);
        }

        /// <summary>
        /// Shows a modal dialog for choosing one of the given features. It returns the chosen
        /// feature only when the dialog ends with OK; cancelling or closing returns null.
        /// </summary>
        private ILayerFeature ShowSelectFeatureDialog(ILayer layer, List<NetTopologySuite.Features.Feature>features, IFeatureSelectionManager manager)
        {
            SelectFeatureDialog dlg = new SelectFeatureDialog(layer, features, manager);
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                return dlg.SelectedFeature;
            }
            return null;
        }

        private void form_SnapShotStartNumberChanged(object sender, int number)
        {
            // Only stores the number. Nothing in this part of the controller reads it back.
            _snapshotStartNumber = number;
        }

        /// <summary>
        /// Builds the folder for a layer's snapshot files from the directory of CurrentFile. An
        /// AnnotationLayer uses "&lt;dir&gt;\entities". Any other layer uses
        /// "&lt;dir&gt;\Snapshots\&lt;layer name&gt;", with illegal characters removed from the
        /// name. For example, CurrentFile "D:\run\a.dat" and layer "Road?1" give
        /// "D:\run\Snapshots\Road_1".
        /// </summary>
        string GetSnapShotPath(ILayer layer)
        {
            string basepath = Path.GetDirectoryName(CurrentFile);

            if (layer is AnnotationLayer)
            {
                return Path.Combine(basepath, "entities");
            }

            else
            {
                string folder = FixDirectoryName(layer.Name);
                return Path.Combine(Path.Combine(basepath, "Snapshots"), folder);
            }
        }

        /// <summary>
        /// Method to remove invalid path and filename characater from a string. If the String already is a valid 
        /// path/filename the same string is returned. If the path contains invalid characters they are 
        /// replaced by the character specified in <paramref name="replacement"/>
        /// </summary>
        /// <param name="name">String containing path/filename like "C:\bäd/filename??\x"</param>
        /// <param name="replacement">Character to use instead of the illegal ones</param>
        static string FixDirectoryName(string name, char replacement = '_')
        {
            StringBuilder builder = new StringBuilder();
            // Uses the union of invalid path and invalid file-name characters, so separators such
            // as '\' and ':' are replaced as well. The whole name therefore becomes a single
            // folder, for example "a\b" becomes "a_b". The Contains lookup on the list runs once
            // per character of the name.
            var invalid = Path.GetInvalidPathChars().Union(Path.GetInvalidFileNameChars()).ToList();

            foreach (char cur in name)
            {
                builder.Append(invalid.Contains(cur) ? replacement : cur);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Opens the snapshot file named by the attribute's value. A rooted path is used as it is.
        /// A relative one is resolved under the layer's snapshot folder from GetSnapShotPath. If
        /// the file does not exist, nothing happens and no message is shown.
        /// </summary>
        private void form_SnapShotClicked(object sender, AttributeDescription ad)
        {
            ConfigurableGUIForm form = (ConfigurableGUIForm)sender;
            ILayer layer = (ILayer)form.LayerBeingEdited;

            string filename = Path.IsPathRooted(ad.Value) ? ad.Value : Path.Combine(GetSnapShotPath(layer), ad.Value);
            if (File.Exists(filename))
            {
                System.Diagnostics.Process.Start(filename);
            }
        }
        #endregion

        #region OpenGL rendering related fields

        /// <summary>
        /// Used to display information from the currently selected feature.
        /// </summary>
        private ILayer _cursorLayer;

        /// <summary>
        /// Renderer for _cursorLayer
        /// </summary>
        private CursorRenderer _cursorRenderer;


        /// <summary>
        /// 3D model layer.
        /// </summary>
        private Model3DLayer _model3DLayer;

        /// <summary>
        /// 3D model layer renderer.
        /// </summary>
        private Model3DLayerRenderer _model3DLayerRenderer;

        /// <summary>
        /// OpenGL feature layer renderers kept by the controller.
        /// </summary>
        private List<GLFeatureLayerRenderer> _glFeatureLayerRenderers;

        #endregion


        #region Private data fields

        /// <summary>
        /// Timer owned by the controller.
        /// </summary>
        private System.Timers.Timer _timer;

        /// <summary>
        /// The object that tracks the current session from launch to quit.
        /// </summary>
        private SessionController _sessionController;

        /// <summary>
        /// Object that controls the server and cameras.
        /// </summary>
        private CameraServerConfiguration _cameraServerConfiguration;

        /// <summary>
        /// Cache of stuff.
        /// </summary>
        private CachedCameraServerConfiguration _cachedCameraServerConfiguration;

        private ObneNexDisplay _display;
        private ObneNexForm _mainform;
        private IIMUSettings _imuSettings;
        private CosineChange _viewControllerCosineChange;
        private double _cameraHeight;

        #endregion

        #region Properties related to memory usage checks

        /// <summary>
        /// Whether or not to clear when LoadImage is called. (Needed in the cases where LoadImage is called
        /// when file list changes)
        /// </summary>
        private bool _updateTumbnailview = false;

        #endregion

        private bool _useVariableHeight = false;

        #region Image Colormap Setting Variables

        /// <summary>
        /// Image colour-map range fields, together with the custom ramp settings below.
        /// </summary>
        private int _min;
        private int _max;

        private float _colorMax;
        private float _colorMin;

        private bool _horizontal;
        private IRControlPanel _colorMapToolBar;
        private CollapsiblePanelArea _cpa;
        private IDockContent _colorMapDockContent;
        private List<ColorTables> _colorTables;

        private float _customMin;
        private float _customMax;
        private byte[] _customRamp;

        private Bitmap _bmp;
        private Bitmap _snapShot;

        private float _factorW;
        private float _factorH;

        private GroupedLabelledKnobControl _blendingControls;
        private GroupedLabelledKnobControl _croppingControls;
        private GroupedLabelledKnobControl _maskIntensityControls;
        private GroupedLabelledKnobControl _colorRGBControls;
        private GroupedLabelledKnobControl _colorHSVControls;
        private RangeControlBar _rangeControlBar;
        private GroupedLabelledKnobControl _distortionControls;
        private GroupedLabelledKnobControl _positionControls;
        private GroupedLabelledKnobControl _translationControls;
        private GroupedLabelledKnobControl _sizeControls;
        private IMUSettingsControl _imuSettingsControl;
        private bool _processIMUControlChanges;
        private ToolTip _tooltip;
        private string _shaderId;
        #endregion

        /// <summary>
        /// Renderer provider field. cbShowAxis_CheckedChanged reads the provider from Display
        /// instead of this field.
        /// </summary>
        private ILayerRendererProvider _rendererProvider;

        private List<bool> _layerVisibilities;

        #region Forms collection

        private DockContent _dockContent;
        private List<CheckBox> _cbSelectedCameras;
        private CheckBox _cbSelectAllCameras;

        /// <summary>
        /// Collection of render windows currently displayed in the selected cameras panel.
        /// </summary>
        private readonly Dictionary<CameraWindow, ExternalRenderWindow> _externalRenderWindows;

        #endregion

        #region Designer fields

        private System.ComponentModel.IContainer components;
        private ToolStrip toolStrip1;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton tsbAddPoint;
        private ToolStripButton tsbAddLine;
        private ToolStripDropDownButton tsbAddLineOptions;
        private ToolStripButton tsbAddMultiline;
        private ToolStripButton tsbAddRectangle;
        private ToolStripButton tsbAddArc;
        private CheckableToolStripDropDownButton tsbAddGrid;
        private ToolStripButton tsbAddPolygon;
        private ToolStripDropDownButton tsbAddPolygonOptions;
        private ToolStripButton tsbAddHeightLine;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripButton tsbExport;
        private ToolStripButton tsbDeleteGeometry;
        private ToolStripButton tsbCloneGeometry;
        private ToolStripButton tsbRestoreGeometry;
        private ToolStripButton tsbShowCurrentSelection;
        private ToolStripButton tsbUndoDeleteButton;
        private ToolStripButton tsbMultipleEditSession;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripDropDownButton tsbSettings;
        private ToolStripContainer toolStripContainer1;
        private LabeledTrackBarControl tsbAddGridTrackBar;
        private LabelledTrackBar _ltbCamHeight;
        private LabelledTrackBar _ltbRoll;
        private LabelledTrackBar _ltbPitch;
        private LabelledTrackBar _ltbYaw;
        private LabelledTrackBar _ltbLeverArmX;
        private LabelledTrackBar _ltbLeverArmY;
        private LabelledTrackBar _ltbLeverArmZ;

        #endregion

        #region Event handlers
        /// <summary>
        /// When enabled, the panel is built only once, on the first call while _inmeterControls is
        /// still null. The stored dock state is then applied. When disabled, the dock content is
        /// hidden rather than disposed, so its knobs and their values survive. The display is
        /// redrawn in both cases.
        /// </summary>
        public void SetInmeter(bool enable)
        {
            if (enable)
            {
                if (_inmeterControls == null)
                {
                    InitGlobalYawPitchRollPanel();
                }

                if (_inMeterDockContent != null)
                {
                    _inMeterDockContent.DockHandler.DockState = _inMeterDockState;
                }
            }
            else
            {
                if (_inMeterDockContent != null)
                {
                    _inMeterDockContent.DockHandler.DockState = DockState.Hidden;
                }
            }
            Display.View.RenderDisplay();
        }

        /// <summary>
        /// Requires the panel to have been built, because _inmeterControls is used without a null
        /// check. A null configuration value is shown as 0. The time-shift knob is not touched
        /// here.
        /// </summary>
        private void UpdateGlobalYawPitchRoll(CameraServerConfiguration cfg)
        {
            // Showing the configuration's values writes none of them back into it.
            _inmeterControls.ValueChanged -= _inmeterControls_ValueChanged;
            _inmeterControls.SetValue("yaw", cfg.GlobalYaw ?? 0.0m);
            _inmeterControls.SetValue("pitch", cfg.GlobalPitch ?? 0.0m);
            _inmeterControls.SetValue("roll", cfg.GlobalRoll ?? 0.0m);
            _inmeterControls.SetValue("cam height", cfg.CameraHeight ?? 0.0m);
            _inmeterControls.ValueChanged += _inmeterControls_ValueChanged;
        }

        /// <summary>
        /// Builds the inmeter panel and docks it at the bottom of the main form. Starting values
        /// come from _cameraServerConfiguration, or are 0 when it or a value is null.
        /// </summary>
        public void InitGlobalYawPitchRollPanel()
        {
            _cpaInmeter.Dock = DockStyle.Fill;
            _cpaInmeter.Enabled = true;
            _cpaInmeter.AutoScroll = true;

            var collapsible = new CollapsiblePanel();
            collapsible.HeaderText = "inmeter controls";

            var controls = new List<LabelledKnobControlSettings>();
            decimal yaw = 0.0M;
            decimal pitch = 0.0M;
            decimal roll = 0.0M;
            decimal camHeight = 0.0M;
            if (_cameraServerConfiguration != null)
            {
                yaw = _cameraServerConfiguration.GlobalYaw ?? 0.0M;
                pitch = _cameraServerConfiguration.GlobalPitch ?? 0.0M;
                roll = _cameraServerConfiguration.GlobalRoll ?? 0.0M;
                camHeight = _cameraServerConfiguration.CameraHeight ?? 0.0M;
            }

            // Yaw and roll cover -180 to 180 and pitch covers -90 to 90, each with a mouse
            // resolution of 0.1. Camera height covers 0 to 50 with a finer mouse resolution of
            // 0.01.
            controls.Add(new LabelledKnobControlSettings()
            {
                Label = "yaw",
                InitialValue = yaw,
                MinValue = -180.0M,
                MaxValue = 180.0M,
                MouseResolution = 0.1M,
                TickSize = 1.0M
            });

            controls.Add(new LabelledKnobControlSettings()
            {
                Label = "pitch",
                InitialValue = pitch,
                MinValue = -90.0M,
                MaxValue = 90.0M,
                MouseResolution = 0.1M,
                TickSize = 1.0M
            });

            controls.Add(new LabelledKnobControlSettings()
            {
                Label = "roll",
                InitialValue = roll,
                MinValue = -180.0M,
                MaxValue = 180.0M,
                MouseResolution = 0.1M,
                TickSize = 1.0M
            });

            controls.Add(new LabelledKnobControlSettings()
            {
                Label = "cam height",
                InitialValue = camHeight,
                MinValue = 0.0M,
                MaxValue = 50.0M,
                MouseResolution = 0.01M,
                TickSize = 1.0M
            });

            // synching the gps server by setting a time offset.
            controls.Add(new LabelledKnobControlSettings()
            {
                Label = "time shift",
                InitialValue = roll,
                MinValue = -180.0M,
                MaxValue = 180.0M,
                MouseResolution = 10.0M,
                TickSize = 1.0M
            });

            // The change handler is attached only after Init, so any change events raised while
            // the knobs are being set up reach no handler and write nothing into the
            // configuration.
            _inmeterControls = new GroupedLabelledKnobControl();
            _inmeterControls.Init(controls, 3);
            _inmeterControls.ValueChanged += _inmeterControls_ValueChanged;

            collapsible.ContentPanel.Controls.Add(_inmeterControls);

            // The content size of 300 by 140 leaves room below the knobs for the checkbox placed
            // at y = 115.
            collapsible.ContentSize = new System.Drawing.Size(300, 140);

            // The checkbox starts checked. Its CheckedChanged handler is attached after Checked is
            // set, so the initial check does not change the axis renderer.
            _cbShowAxis.Checked = true;
            _cbShowAxis.Text = "show alignment";
            _cbShowAxis.CheckedChanged += cbShowAxis_CheckedChanged;

            _cbShowAxis.Location = new System.Drawing.Point(9, 115);
            collapsible.ContentPanel.Controls.Add(_cbShowAxis);

            _cpaInmeter.AddItem(collapsible);

            // The dock content is registered before the panel is expanded. SetInmeter later moves
            // this content between its stored dock state and Hidden.
            _inMeterDockContent = _mainform.AddDockContent("Inmeter Configuration", _cpaInmeter, DockAlignment.Bottom);
            collapsible.PanelState = PanelState.Expanded;
        }

        /// <summary>
        /// Finds the first AxisLayerRenderer among the renderers for the display's renderer
        /// provider and sets its visibility to the checkbox state. The using block disposes the
        /// renderer collection afterwards. If Display cannot render layers, or no axis renderer is
        /// found, the exception is written to the console and the toggle has no effect. The display
        /// is redrawn in every case.
        /// </summary>
        private void cbShowAxis_CheckedChanged(object sender, EventArgs e)
        {
            ILayerRendererProvider rendererProvider = null;

            try
            {
                rendererProvider = ((ICanRenderLayers)Display).RendererProvider;

                using (var rendererCollection = _mediator.LayerRendererManager.Get(rendererProvider))
                {
                    AxisLayerRenderer alr = rendererCollection.Renderers.OfType<AxisLayerRenderer>().FirstOrDefault();
                    alr.Visible = (sender as CheckBox).Checked;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            Display.View.RenderDisplay();
        }

        /// <summary>
        /// Writes the changed knob's value into the matching configuration property, chosen by the
        /// knob's label. Labels that match none of the cases change nothing, but every call still
        /// reloads the global parameters.
        /// </summary>
        private void _inmeterControls_ValueChanged(object sender, string label)
        {
            switch (label)
            {
                case "yaw":
                    _cameraServerConfiguration.GlobalYaw = _inmeterControls.Values[label];
                    break;

                case "pitch":
                    _cameraServerConfiguration.GlobalPitch = _inmeterControls.Values[label];
                    break;

                case "roll":
                    _cameraServerConfiguration.GlobalRoll = _inmeterControls.Values[label];
                    break;

                case "cam height":
                    _cameraServerConfiguration.CameraHeight = _inmeterControls.Values[label];
                    break;

                // The time shift is cast from decimal to int, which truncates toward zero, so 25.7
                // becomes 25 and -25.7 becomes -25. The storage client then goes to the current
                // frame again so that frame is loaded with the new offset.
                case "time shift":
                    _storageClient.SetGPSOffset((int)_inmeterControls.Values[label]);
                    _storageClient.GotoFrame(GotoFrameModes.CurrentFrame);
                    break;
            }
            ReloadCameraServerConfigurationGlobalParameters();
        }

        #endregion

        private readonly Random _random;
    }
}
