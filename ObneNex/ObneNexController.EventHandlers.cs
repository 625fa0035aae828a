/*
 * Wires the controller's input and component events to its actions. Keyboard shortcuts map to
 * selection-group, editing and layer commands. Layer manager events subscribe layers to
 * re-rendering, map mouse events go to the active tool, and renderer clicks navigate to frames or
 * sessions. The latest GPS fix, together with the camera configuration's lever arms and height,
 * becomes the position provider's current position. Camera view files are collected for the
 * display. The file also holds an event-args type for measurement mode and an XML-serializable
 * settings record.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Core.Controllers.AlsaLia;
using Core.Layers.DataProviders;
using Core.Layers.Interfaces;
using Core.Layers.Types;
using Core.Utils.Gis;
using Core.Utils.Sessions;
using Core.Utils.Sessions.XML;
using Core.Utils.Types;
using Core.Utils.UserControls;
using Core.Visualizers.Interfaces;
using Core.Visualizers.LayerManager;
using Core.Views.OpenGL;
using ObneNex.Interfaces;
using ObneNex.Interfaces.Tools;
using ObneNex.Providers;
using log4net;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using GeoAPI.Geometries;
using WeifenLuo.WinFormsUI.Docking;
using System.Xml.Serialization;
using Core.Models.Types;

namespace ObneNex
{
    using Position = Core.Utils.Gis.Position;

    public partial class ObneNexController : AlsaLia, IObneNexController
    {
        /// <summary>
        /// Non-greedy, so "{a}-{b}" yields two matches capturing "a" and "b" rather than one
        /// spanning both.
        /// </summary>
        private static readonly Regex SnapshotFormatPattern = new Regex(@"{(.*?)}", RegexOptions.Compiled);
        /// <summary>
        /// Matches a whole name such as "Snapshot-12", in any letter case, capturing the digits
        /// "12".
        /// </summary>
        private static readonly Regex SnapshotPattern = new Regex(@"^snapshot-(\d+)$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
        /// <summary>
        /// Both float and double map to AttributeType.Float. A type not listed has no mapping here.
        /// </summary>
        private static readonly Dictionary<Type, AttributeType> TypeMapping = new Dictionary<Type, AttributeType>
        {
            {typeof(String), AttributeType.String},
            {typeof(int), AttributeType.Int},
            {typeof(DateTime), AttributeType.Date},
            {typeof(float), AttributeType.Float}, {typeof(double), AttributeType.Float}
        };

        /// <summary>
        /// Explicit interface events forward to the base events, so subscribers through
        /// IObneNexController and through the base class share one invocation list.
        /// </summary>
        event EventHandler<WindowToggledEventArgs> IObneNexController.ColorMapWindowToggled
        {
            add { base.ColorMapWindowToggled += value; }
            remove { base.ColorMapWindowToggled -= value; }
        }

        event EventHandler<WindowToggledEventArgs> IObneNexController.ImmersiveViewWindowToggled
        {
            add { base.ImmersiveViewWindowToggled += value; }
            remove { base.ImmersiveViewWindowToggled -= value; }
        }

        #region public/private fcuntions


        /// <summary>
        /// F2 to F4 each name a selection group after the key. The bare key reads that group, and
        /// Shift plus the key copies the current selection into it.
        /// </summary>
        private void InitializeKeyboardHandlers(IKeyboardManager keyboardManager)
        {
            keyboardManager.RegisterHandler(args => DeleteSelectedFeatures(), Keys.Delete);
            keyboardManager.RegisterHandler(args =>  AttributesFormManager.TryReOpenAnnotationPopup("default"), Keys.F1);
            keyboardManager.RegisterHandler(args => _mediator.SelectionGroupManager.Read("f2"), Keys.F2);
            keyboardManager.RegisterHandler(args => _mediator.SelectionGroupManager.Copy("f2"), Keys.F2, new List<Keys> { Keys.Shift });
            keyboardManager.RegisterHandler(args => _mediator.SelectionGroupManager.Read("f3"), Keys.F3);
            keyboardManager.RegisterHandler(args => _mediator.SelectionGroupManager.Copy("f3"), Keys.F3, new List<Keys> { Keys.Shift });
            keyboardManager.RegisterHandler(args => _mediator.SelectionGroupManager.Read("f4"), Keys.F4);
            keyboardManager.RegisterHandler(args => _mediator.SelectionGroupManager.Copy("f4"), Keys.F4, new List<Keys> { Keys.Shift });
            keyboardManager.RegisterHandler(args => RenderSelectedFeaturesInSimpleFeatureRenderer(), Keys.F5);
            keyboardManager.RegisterHandler(args => ManageCurrentFeatureSelection(), Keys.F6);
            // FirstOrDefault passes null when nothing is selected.
            keyboardManager.RegisterHandler(args => GotoSelectedFeature(_mediator.SelectionManager.SelectedFeatures.FirstOrDefault()), Keys.G, new List<Keys> { Keys.Shift });
            keyboardManager.RegisterHandler(args => NewSketchLayer(), Keys.N, new List<Keys> { Keys.Control });
            keyboardManager.RegisterHandler(args => Debug(), Keys.D, new List<Keys> { Keys.Control });
            keyboardManager.RegisterHandler(args => ToggleTrash(), Keys.T, new List<Keys> { Keys.Control });
            keyboardManager.RegisterHandler(args => MultipleFeatureEditing(), Keys.M, new List<Keys> { Keys.Control });
        }
        private void InitToolsToolBars()
        {
            var editToolsToolBar = new EditToolStrip(ToolsManager);
            ToolBarsManager.EditToolsToolBar = editToolsToolBar.ToolStrip;
            Display.ShowToolStrip(ToolBarsManager.EditToolsToolBar, 1);
        }

        void layer_FeatureCancelEvent(IEditLayer layer, IEditFeature feature)
        {
        }

        void layer_FeatureSaveEvent(IEditLayer layer, IEditFeature feature)
        {
        }

        void layer_LayerChangedEvent(ILayer layer)
        {
            DisplayAsObneNexDisplay.RenderAll();
        }
        void LayerManager_EditLayerEvent(ILayerManager layermanager, IEditLayer layer)
        {
            // Every edit layer's changes trigger a full re-render, and its save and cancel events
            // go to the handlers above.
            layer.LayerChangedEvent += layer_LayerChangedEvent;
            layer.FeatureSaveEvent += layer_FeatureSaveEvent;
            layer.FeatureCancelEvent += layer_FeatureCancelEvent;
        }

        void LayerManager_LayerAddedEvent(ILayerManager layermanager, ILayer layer)
        {
            layer.LayerChangedEvent += layer_LayerChangedEvent;

            // Only annotation layers get entity data. When an entity definition exists, the new
            // layer's features are updated from a freshly built entity collection; otherwise
            // IsEntityDataAvailable is called instead.
            if (layer is AnnotationLayer)
            {
                if (IsEntityDefinitionAvailable())
                {
                    UpdateAnnotationFeaturesWithEntityCollection(layer.FeatureCollection.Features, CreateAnotationEntityCollection());
                } else IsEntityDataAvailable();
            }
        }

        NetTopologySuite.Features.Feature MakePoint(double x, double y)
        {
            var point = new NetTopologySuite.Features.Feature() { Geometry = new NetTopologySuite.Geometries.Point(x, y) };
            return point;
        }

        void map_PointClicked(IPoint geometry, MouseEventArgs e)
        {
            // Map mouse-down and mouse-move events are forwarded to whichever tool is active when
            // they arrive.
            ToolsManager.ActiveTool.OnMapMouseDown(geometry, e);
        }

        void map_PointMove(IPoint geometry, MouseEventArgs e)
        {
            ToolsManager.ActiveTool.OnMapMouseMove(geometry, e);
        }

        private void MultipleFeatureEditing()
        {
            // Each selected feature is paired with its containing layer and collected into a list
            // before the form opens, so the form gets a fixed set.
            var selectedFeatures = _mediator.SelectionManager.SelectedFeatures.Select(x => (ILayerFeature)new LayerFeature(x.Feature, x.ContainingLayer)).ToList();

            AttributesFormManager.ShowForm(selectedFeatures, true);
        }

        private void NewSketchLayer()
        {
            // Nothing happens until the layer manager control exists.
            if (_mediator.LayerManagerControl != null)
            {
                var dialog = new StringInputForm("new Layer","Provide a new Sketch Name", "Sketches");
                dialog.ShowDialog();
                // A cancelled dialog adds no layer. On success, the entered name becomes the
                // "name" option of a sketch provider created with an empty path.
                if (dialog.Succes)
                {
                    var options = new SerializableLayerIOSettings();
                    options.Options.Add("name", dialog.LayerName);
                    var provider = LayerDataProviderFactory.Get(_mediator.LayerManager, LayerDataProviderFormat.SKETCH, @"", options); 
                    _mediator.LayerManagerControl.Add(provider);
                }
            }
        }

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(ObneNexController));

        


        private void OnSaveViewEvent(string path)
        {
            // With no camera configuration loaded, nothing is saved and no message appears.
            if (_cameraServerConfiguration != null)
            {
                try
                {
                    // The full path is split so that SimpleSave receives the directory and the
                    // file name separately.
                    CameraServerConfiguration.SimpleSave(_cameraServerConfiguration, Path.GetDirectoryName(path),
                        Path.GetFileName(path));
                    MessageBox.Show("Saved view to " + Path.GetFileName(path));
                }
                catch (Exception e)
                {
                    // Save errors are reported to the user and not rethrown.
                    MessageBox.Show("Error saving: " + e.Message);
                }
            }
        }

        private void OnScreenCaptureProviderCaptureRequested(object sender, ScreenCaptureRequestedEventArgs e)
        {
            // While the color map window exists and is visible, the IR snapshot is captured
            // instead of the main view.
            if (_colorMapDockContent != null && !_colorMapDockContent.DockHandler.IsHidden)
            {
               e.Capture = IrSnapShot;
            }
            else
            {
               e.Capture = Display.View.CaptureScreen();
            }
        }

        private void ReadCameraViews()
        {
            // The project folder is the folder that contains CurrentFile.
            var project = new DirectoryInfo(new FileInfo(CurrentFile).DirectoryName);
            var multipleViews = new DirectoryInfo(Path.Combine(project.FullName, AlsaLia.MULTIPLEVIEWS_FOLDER));
            var sessions = new List<FileInfo>();

            // The legacy setup.hsf in the project folder, if present, comes first in the list. The
            // .hsf files from the multiple-views folder follow it. For example, setup.hsf plus two
            // view files gives a list of three with setup.hsf at index 0.
            var legacyCameraViewFile = new FileInfo(Path.Combine(project.FullName, "setup.hsf"));

            if (legacyCameraViewFile.Exists)
            {
                sessions.Add(legacyCameraViewFile);
            }

            if (multipleViews.Exists)
            {
                sessions.AddRange(multipleViews.GetFiles("*.hsf").ToList());
            }

            // The list is passed even when it is empty.
            Display.AddCameraConfigsToSelectView(sessions);
        }

        private void renderer_FeatureDoubleClicked(ILayerRenderer layerrenderer, List<Feature> features, MouseEventArgs args)
        {
        }

        private void renderer_TelvirenProjectClicked(object sender, TelvirenProjectFeatureClickEventArgs args)
        {
            if (args.Features.Count > 0)
            {
                // The session is applied only when a recording command is found for the clicked
                // features.
                var goToCommand = TelvirenProjectGetRecording(args);
               
                if (goToCommand != null)
                    _sessionController.ApplySession(goToCommand);
            }
        }

        private void renderer_TravelpathClicked(ILayerRenderer layerrenderer, List<Feature> features, MouseEventArgs args)
        {
            if (features.Count > 0)
            {
                // Only the first clicked feature is used. Its GUID attribute must be in a format
                // the Guid constructor accepts, or the constructor throws.
                var picName = new Guid(features[0].Attributes["GUID"].ToString());
                this.GotoFrame(picName);
            }
        }

        private void SetUpdateTumbnailview(bool disable)
        {
            // The argument is inverted: passing true turns thumbnail updates off.
            _updateTumbnailview = !disable;
        }

        private delegate void CreateExternalRenderWindow(CameraWindow cw, Size s);


        private void UpdateLayerRenderer(GLFeatureLayerRenderer renderer)
        {
            // Rendering parameters are refreshed only once both a GPS fix and a camera
            // configuration exist.
            if (LastGPSPosition == null || _cameraServerConfiguration == null)
                return;
            renderer.UpdateRenderParameters();
            
        }

        private void UpdatePositionProvider()
        {
            if (LastGPSPosition == null || _cameraServerConfiguration == null)
                return;

            var cameraConfig = _cameraServerConfiguration;

            // When the configuration has no CameraHeight, 2.2 is used. A variable height set in
            // _cameraHeight overrides both when _useVariableHeight is on.
            double cameraHeight = cameraConfig?.CameraHeight != null ? (double)cameraConfig.CameraHeight
                                                                     : 2.2;
            var alt = LastGPSPosition.altitude;
            var heading = LastGPSPosition.heading;
            var lattitude = LastGPSPosition.lattitude;
            var longtitude = LastGPSPosition.longtitude;

            // LeverArmZ is added directly to the GPS altitude.
            if (cameraConfig != null && _cameraServerConfiguration.LeverArmZ != null)
                alt += (double)_cameraServerConfiguration.LeverArmZ;

            // The horizontal offset is applied in two steps. First the point moves LeverArmX along
            // the heading, then LeverArmY along heading minus 90. A missing component counts as
            // zero. For example, LeverArmX 1.5 with no LeverArmY moves the point 1.5 forward and 0
            // sideways.
            if (_cameraServerConfiguration.LeverArmX != null || _cameraServerConfiguration.LeverArmY != null)
            {
                decimal x = _cameraServerConfiguration.LeverArmX != null ? (decimal) _cameraServerConfiguration.LeverArmX : Decimal.Zero,
                        y = _cameraServerConfiguration.LeverArmY != null ? (decimal) _cameraServerConfiguration.LeverArmY : Decimal.Zero;

                Calculations.GisPoint offsetPoint = Calculations.GetLocation(LastGPSPosition.lattitude, LastGPSPosition.longtitude, LastGPSPosition.heading, (double)x);

                offsetPoint = Calculations.GetLocation(offsetPoint, LastGPSPosition.heading - 90, (double)y);

                lattitude = offsetPoint.Lat;
                longtitude = offsetPoint.Lon;
            }

            // The heading is passed through unchanged; only latitude, longitude and altitude are
            // adjusted by the lever arms.
            this.PositionProvider.CurrentPosition = new Position
            {
                CameraHeight = _useVariableHeight ? _cameraHeight : cameraHeight,
                CurrentAlt = alt,
                CurrentHeading = heading,
                CurrentLat = lattitude,
                CurrentLon = longtitude
            };

        }


        private void ViewChangedEvent()
        {
            // The last GPS fix is pushed to the base only when playback is stopped.
            if (base.IsNotPlaying)
                base.SetGPSInfo(LastGPSPosition);
        }

        private void VisualizersManager_VisualizerLoaded(object sender, VisualizerLoadedEventArgs e)
        {
            // The as-cast yields null for a visualizer that is not a LayerManagerControl, and both
            // base initializers receive that same value.
            base.InitHandleExportLayer((ILayerManagerControl)(e.Visualizer as LayerManagerControl));
            base.InitHandleTrashAndRestore((ILayerManagerControl)(e.Visualizer as LayerManagerControl));
            
        }

        private void VisualizersManager_VisualizerToggled(object sender, VisualizerToggledEventArgs e)
        {
            // Dock content is added only when a visualizer is toggled on and is present.
            if (e.Toggled && e.Visualizer != null)
            {
                AddDockContent(e.Visualizer.GetType(), e.DockContent);
            }
        }

        /// <summary>
        /// Both this accessor and GetCurrentGPSPosition return LastGPSPosition.
        /// </summary>
        private SerializebleGPSInfo GetLastGPSPosition()
        {
            return LastGPSPosition;
        }

        private SerializebleGPSInfo GetCurrentGPSPosition()
        {
            return LastGPSPosition;
        }

        private static IEnumerable<CameraWindow> GetCameraWindows(CameraServer cs)
        {
            return cs.CameraWindowConfiguration.CameraWindows;
        }

        private static IEnumerable<CameraWindow> SelectCameraWindows(CameraServer cs)
        {
            return cs.CameraWindowConfiguration.CameraWindows;
        }

        private void LayerManager_LayerAddedToRenderer(ILayerManager manager, ILayer layer)
        {
            // Every layer that reaches the renderer event is added to the renderer manager.
            LayerRendererManager.Add(layer);
        }

        private void OnCameraViewsChanged(object s, EventArgs a)
        {
            // Any change to camera views rescans the project and multiple-views folders.
            ReadCameraViews();
        }

        #endregion
    }

    public class MeasurementModeChangedEventArgs : IMeasurementModeChangedEventArgs
    {
        public MeasurementMode Mode { get; set; }
    }

    /// <summary>
    /// Camera mounting and timing values stored as decimals. XmlSerializer writes and reads each
    /// public read-write property.
    /// </summary>
    public class InMeterSettings
    {
        public decimal Yaw { get; set; }

        public decimal Pitch { get; set; }

        public decimal Roll { get; set; }

        public decimal CameraHeight { get; set; }

        public decimal TimeShift { get; set; }

        public decimal LeverArmX { get; set; }

        public decimal LeverArmY { get; set; }

        public decimal LeverArmZ { get; set; }

        public static InMeterSettings ReadFromFile(string fileName)
        {
            InMeterSettings _settings = null;

            XmlSerializer xs = new XmlSerializer(typeof(InMeterSettings));
            FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            // The as-cast gives null instead of throwing when the deserialized object is not an
            // InMeterSettings.
            _settings = xs.Deserialize(fs) as InMeterSettings;
            fs.Dispose();

            return _settings;
        }

        public void WriteToFile(string fileName)
        {
            XmlSerializer xs = new XmlSerializer(typeof(InMeterSettings));
            // FileMode.Create overwrites an existing file, so a save replaces any previous
            // settings file.
            FileStream fs = new FileStream(fileName, FileMode.Create);
            xs.Serialize(fs, this);
            fs.Dispose();
        }
    }
}
