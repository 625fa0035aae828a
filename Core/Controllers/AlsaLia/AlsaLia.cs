/*
 * Connects a recording or live source to the image and GPS workflows, the player display, the map
 * and the layer manager. The storage client raises frames; HandleFrame puts GPS first, and
 * SetGPSInfo moves the frame indices and feeds the GPS workflow. Images are wrapped and inserted
 * into the image workflow by ImageHandler, and the workflow returns results through
 * SetWorkFlowResult and SetVoidCallbackResult. OpenFile and ConfigureStorage choose a storage
 * backend; when storage reports ready, the camera config and location table are loaded and the map
 * layers rebuilt. Every seek acknowledges cameras first, and _locationTable, _storageClient and
 * CurrentFrameIndex are shared by nearly all members.
 */
#region

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Xsl;
using Core.Controllers.AlsaLia.Configuration;
using Core.Displays.Interfaces;
using Core.Interfaces;
using Core.Layers.DataProviders;
using Core.Layers.GenericOverlay;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Layers.IO.Export;
using Core.Layers.IO.Readers;
using Core.Layers.IO.Writers;
using Core.Layers.Types;
using Core.Layers.Types.Exceptions;
using Core.Layers.Utils;
using Core.Models;
using Core.Models.Types;
using Core.Storage;
using Core.Storage.Reader;
using Core.Utils;
using Core.Utils.GenericHelpForms;
using Core.Utils.Gis;
using Core.Utils.Gis.Projections;
using Core.Utils.Types;
using Core.Utils.UserControls;
using Core.Views.Interfaces;
using Core.Views.ThumbnailView;
using Core.Visualizers.Interfaces;
using GeoAPI.Geometries;
using Telviren.Licensing;
using Telviren.NMEA.FileReader;
using Telviren.SystemInfo.SystemAccess;
using ObneNex.Interfaces;
using log4net;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using Ninject;
using Sicily.Gps;
using WorkFlow.DataStructures;
using WorkFlow.Interfaces;
using WorkFlow.Operators.Interfaces;
using WorkFlow.Utils.WorkFlowModifier;
using WorkFlow.WorkFlows;

#endregion

namespace Core.Controllers.AlsaLia
{
    using IMediator = Core.Layers.Interfaces.IMediator;

    /// <summary>
    /// Play state kept by the controller. The member names must also exist in IPlayDirection,
    /// because the PlayDirection setter converts between the two enums by name.
    /// </summary>
    public enum PlayDirection
    {
        PlayStopped = 0,
        PlayForward = 1,
        PlayReverse = 2
    }

    /// <summary>
    /// Signature for subscribers to the camera configuration; HandleCameraConfig calls them each
    /// time a configuration is accepted.
    /// </summary>
    public delegate void SetCameraServerConfigurationDelegate(CameraServerConfiguration cfg);

    /// <summary>
    /// Signature for subscribers to GPS updates; SetGPSInfo calls them once for each GPS record it
    /// applies.
    /// </summary>
    public delegate void SetGPSInfoDelegate(SerializebleGPSInfo sgi);

    /// <summary>
    /// Base controller. Subclasses supply MainForm and OpenAnnotationPopup and may override the
    /// hooks ProcessImage, SetPose, ShowRecorder, UpdateRenderMode and GetLayerRenderer.
    /// </summary>
    public abstract class AlsaLia : IWorkFlowView, IVoidCallback, IDisposable, IAlsaLia
    {
        private const string EQUIRECTANGLE_FOLDER = "equirectangle";

        public bool _useUserDefinedAckList;

        /// <summary>
        /// Storage error text keyed by frame index. HandleFrame fills it, OnFileOpened clears it
        /// for each new recording, and SetGPSInfo passes it to the status strip.
        /// </summary>
        public Dictionary<int, string> Errors = new Dictionary<int, string>();
        /// <summary>
        /// JPEG decoding settings; SetJpegDecodingSettings overwrites all three together.
        /// </summary>
        public int _jpegScaleFactor = 1;
        public bool _jpegOnepass = true;
        public bool _jpegDosmoothen = true;
        protected readonly IFeatureSelectionManager _selectionManager;

        /// <summary>
        /// True while the open source is a live .hsf stream. OnStorageHasFinishedInitialization
        /// then registers as a viewer instead of seeking to the first frame.
        /// </summary>
        protected bool _live;

        protected bool LAST_LIVE;

        protected IMediator _mediator;

        /// <summary>
        /// Backing field of LastGPSPosition; assign through the property so the position provider
        /// gets the same value.
        /// </summary>
        private SerializebleGPSInfo _lastGPSPosition;

        public Dictionary<int, bool> _camAckList = new Dictionary<int, bool>();
        public Dictionary<int, bool> _userDefinedCamAckList = new Dictionary<int, bool>();

        protected IEditLayerManager _layerManager;
        protected readonly IGraphicsContextProvider _graphicsContextProvider;
        private readonly ILadybugContextProvider _ladybugContextProvider;
        protected ILayerRendererManager _layerRendererManager;

        private readonly IWorkflowServiceProvider _wfServiceProvider;
        /// <summary>
        /// Travel path built from the latest location table; UpdatePlayerControlAndMap replaces it.
        /// </summary>
        protected TravelPath _currentTravelPath;
        /// <summary>
        /// When true, the storage-ready handler seeks to the first frame. Switch2PlayMode clears it
        /// for a single reopen.
        /// </summary>
        private bool _getFirstFrame = true;

        /// <summary>
        /// Last play mode reported by storage through HandleCurrentPlayMode; IsNotPlaying and
        /// GetCurrentFrame read it.
        /// </summary>
        protected PlayMode _curentPlayMode = PlayMode.Stopped;

        /// <summary>
        /// Backing field of PlayDirection; set it through the property so the mediator hears about
        /// the change.
        /// </summary>
        private PlayDirection _playDirection = PlayDirection.PlayStopped;
        /// <summary>
        /// Current storage backend. ReconfigureStorage and ConnectToServer(string) replace it, and
        /// ConfigureStorageClient attaches this controller's handlers to each new instance.
        /// </summary>
        protected StorageClient _storageClient;

        /// <summary>
        /// Workflow that turns frame images into display results. It is created after the storage
        /// client and started as soon as it is created.
        /// </summary>
        protected IWorkFlow _workflowImageData;
        /// <summary>
        /// Workflow that receives a MapLocation packet for every GPS record applied.
        /// </summary>
        protected IWorkFlow _workflowGPSData;

        /// <summary>
        /// Holds whichever factory InitializeWorkFlow set last; CreateWorkflow uses it.
        /// </summary>
        private AbstractTelvirenWorkFlowFactory _workFlowFactory;

        /// <summary>
        /// Returned as is by GetAckListOfLastReceivedFrame and cleared on each image insert.
        /// </summary>
        private List<int> _lastReceivedCAMIDs = new List<int>();

        /// <summary>
        /// Camera setup from storage, set by HandleCameraConfig. AckAllCamerasInConfiguration does
        /// nothing while it is null, and the snapshot setup refuses to run without it.
        /// </summary>
        private CameraServerConfiguration _cameraServerConfiguration;

        /// <summary>
        /// Path of the snapshot workflow config; AddEquirectangleOperation2WorkFlow checks the
        /// image workflow for it before merging.
        /// </summary>
        private string _equirectangleOperationWorkFlow =
            ConfigurationHelper.GetAbsoluteConfigurationPath("EquiRectangularSnapShot.xml");

        /// <summary>
        /// One row per frame, holding GUID, stamp, position and heading. A row's index is the frame
        /// index used by the slider, GotoIndexedFrame and Frame. HandleGPSPositions and
        /// OnStorageHasFinishedInitialization replace it.
        /// </summary>
        private FramesDataSet.LocationDataTable _locationTable = new FramesDataSet.LocationDataTable();

        private bool _recorderActive;

        protected IMap _map;
        protected IPlayerControl _display;
        private ThumbnailView _thumbnailDisplay;

        /// <summary>
        /// Restarted on every ImageHandler call, so it measures time since the most recent image
        /// insert.
        /// </summary>
        private Stopwatch _imageTimer = new Stopwatch();

        /// <summary>
        /// Stream index of the camera last picked in the thumbnail view.
        /// </summary>
        private int _activeCamera;

        /// <summary>
        /// Set by the first reverse press while recording and cleared by the next End press. While
        /// it is set, HandleSetRecordingMode ignores storage updates.
        /// </summary>
        private bool _reversePlayButtonPressedInRecordingMode;

        /// <summary>
        /// Loaded from, or created in, local application data by the constructor; replaced only
        /// through SaveStartupSettings.
        /// </summary>
        private StartupSettings _startupSettings;
        private string _startupSettingsFileName;

        /// <summary>
        /// Lock and flag used by InitHandleExportLayer; the trash pair below works the same way.
        /// </summary>
        private object _initHandleExportLayer_Lock = new object();
        private bool _initHandleExportLayer_Performed;

        private object _initHandleTrashAndRestore_Lock = new object();
        private bool _initHandleTrashAndRestore_Performed = false;

        private static ILog log = log4net.LogManager.GetLogger(typeof(AlsaLia));

        /// <summary>
        /// Defaults to true and can be overridden by the app setting "SkipOnError". When it is set,
        /// frames with no image or with a storage error are skipped, and absolute seeks are sent to
        /// storage.
        /// </summary>
        private bool _skipOnError = true;

        /// <summary>
        /// Chooses between a storage server client and a local reader when the client is rebuilt.
        /// </summary>
        private bool _useStorageServer;

        /// <summary>
        /// Together with _useStorageServer, decides whether ReconfigureStorage rebuilds the client.
        /// It starts as Unknown although the constructor builds a Legacy reader, so the first
        /// ReconfigureStorage call rebuilds the client.
        /// </summary>
        private RecordingType _recordingType;
        public static readonly string MULTIPLEVIEWS_FOLDER = "views";

        /// <summary>
        /// Runs once per type before any instance, so the assembly resolver is in place before any
        /// dependency is loaded.
        /// </summary>
        static AlsaLia()
        {
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
        }

        /// <summary>
        /// Wiring order matters. Services are registered and handlers subscribed first, then
        /// settings are loaded, then storage is built before the workflows, because
        /// InitializeWorkFlow hands _storageClient to the image workflow. The thumbnail view comes
        /// last.
        /// </summary>
        public AlsaLia(Telviren.Licensing.License license,
            Mediator mediator,
            IEditLayerManager layerManager,
            IFeatureSelectionManager selectionManager,
            IToolsManager toolsManager,
            ILayerRendererManager rendererManager,
            IPositionProvider positionProvider,
            INavigationManager navigationManager,
            IGraphicsContextProvider graphicsContextProvider,
            IWorkflowServiceProvider wfServiceProvider,
            IGLInitializer glInitializer,
            ILadybugContextProvider ladybugContextProvider)
        {
            _ladybugContextProvider = ladybugContextProvider;
            _graphicsContextProvider = graphicsContextProvider;
            // Both context providers are registered with the workflow service provider before any
            // workflow is created from it.
            wfServiceProvider.Register(graphicsContextProvider);
            wfServiceProvider.Register(ladybugContextProvider);
            License = license;
            ToolsManager = toolsManager;
            NavigationManager = navigationManager;
            PositionProvider = positionProvider;
            mediator.Controller = this;

            // Navigation requests go through GotoFrame(Guid), so cameras are acknowledged before
            // the seek.
            navigationManager.GotoFrameRequest += (s, a) => GotoFrame(a.FrameId);

            _wfServiceProvider = wfServiceProvider;

            _selectionManager = selectionManager;
            _selectionManager.SelectedFeaturesChanged += OnSelectedFeaturesChanged;
            _layerManager = layerManager;
            _layerManager.LayerAddedEvent += _layermanager_LayerAdded;
            _layerManager.LayerRemovedEvent += _layermanager_LayerRemoved;
            _layerRendererManager = rendererManager;

            // A missing settings file is created with defaults; any load failure falls back to
            // in-memory defaults.
            try {
                // Example: the settings file is the local application data folder plus the
                // separator plus "startup.settings".
                _startupSettingsFileName =
                    Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) +
                    Path.DirectorySeparatorChar + "startup.settings";
                if (!File.Exists(_startupSettingsFileName))
                    StartupSettings.Save(_startupSettingsFileName, new StartupSettings());
                _startupSettings = StartupSettings.Load(_startupSettingsFileName);
            } catch (Exception) {
                _startupSettings = new StartupSettings();
            }

            // Only a non-null "SkipOnError" value is parsed. bool.TryParse writes false when
            // parsing fails, so a value such as "yes" turns skipping off rather than keeping the
            // default.
            NameValueCollection appConfig = ConfigurationManager.AppSettings;
            string sso = appConfig["SkipOnError"];
            if (sso != null)
                bool.TryParse(sso, out _skipOnError);

            _mediator = mediator;
            // Builds a Legacy local reader unless a client already exists.
            InitStorage();
            InitializeWorkFlow();
            // The thumbnail view reports camera picks through NewCameraSelectedEvent.
            _thumbnailDisplay = new ThumbnailView(glInitializer) {
                                                                     Dock = DockStyle.Fill
                                                                 };
            _thumbnailDisplay.NewCameraSelectedEvent += _thumbnailDisplay_NewCameraSelectedEvent;
        }

        /// <summary>
        /// SetViewDirection uses this form to marshal calls onto the UI thread.
        /// </summary>
        public abstract Form MainForm { get; }

        public abstract void OpenAnnotationPopup(ILayer layer, IEnumerable<Feature> features, bool multipleSelection);

        /// <summary>
        /// Any selection change redraws the player view so highlights follow the selection.
        /// </summary>
        private void OnSelectedFeaturesChanged(object sender, SelectedFeaturesChangedEventArgs e)
        {
            Display.View.RenderDisplay();
        }

        /// <summary>
        /// Clones one selected feature without asking and asks for confirmation from two upward.
        /// Example: three selected gives the prompt "Clone 3 features?". An empty selection does
        /// nothing.
        /// </summary>
        public void CloneSelectedFeatures()
        {
            List<ISelectedFeature> selectedFeatures = _selectionManager.SelectedFeatures.ToList();

            if (selectedFeatures.Count > 0 &&
                (selectedFeatures.Count < 2 ||
                 MessageBox.Show(string.Format(CultureInfo.CurrentCulture, "Clone {0} features?", selectedFeatures.Count), "Clone", MessageBoxButtons.YesNo) == DialogResult.Yes))
                CloneFeatures(selectedFeatures);
        }

        /// <summary>
        /// Features whose layer is not an edit layer, or that have no geometry, are skipped without
        /// notice.
        /// </summary>
        protected static void CloneFeatures(List<ISelectedFeature> selectedFeatures)
        {
            foreach (ISelectedFeature selectedFeature in selectedFeatures) {
                IEditLayer layer = selectedFeature.ContainingLayer as IEditLayer;

                if (layer != null && selectedFeature.Feature.Geometry != null)
                    FeatureUtilities.CloneFeature(selectedFeature.Feature, layer);
            }
        }

        /// <summary>
        /// Restores selected features that sit in trash layers, one layer group at a time, then
        /// clears the whole selection. Null entries and features in other layers are filtered out
        /// first.
        /// </summary>
        public void RestoreSelectedFeatures()
        {
            List<ISelectedFeature> selectedFeatures =
                _selectionManager.SelectedFeatures.Where(x => x != null && x.ContainingLayer is ITrashProviderLayer)
                                 .ToList();
            if (selectedFeatures.Count == 0) {
                return;
            }

            foreach (var grp in selectedFeatures.GroupBy(x => x.ContainingLayer)) {
                var trash = (ITrashProviderLayer)grp.Key;
                foreach (var ftr in grp) {
                    trash.Restore(ftr.Feature);
                }
            }

            _mediator.SelectionManager.ClearSelection();
        }

        /// <summary>
        /// Deletes only features held in edit layers, after one confirmation. Each layer is
        /// committed and invalidated once after all its deletes, and only the deleted features are
        /// removed from the selection.
        /// </summary>
        public void DeleteSelectedFeatures()
        {
            List<ISelectedFeature> selectedFeatures =
                _selectionManager.SelectedFeatures.Where(x => x != null && x.ContainingLayer is IEditLayer)
                                    .ToList();

            if (selectedFeatures.Count == 0) {
                return;
            }

            if (MessageBox.Show(string.Format(CultureInfo.CurrentCulture, "Delete {0} feature(s)?", selectedFeatures.Count), "Confirm", MessageBoxButtons.OKCancel) == DialogResult.OK) {
                foreach (var grp in selectedFeatures.GroupBy(x => x.ContainingLayer)) {
                    var edit = (IEditLayer)grp.Key;
                    foreach (var ftr in grp) {
                        edit.Delete(ftr.Feature);
                    }

                    // One commit per layer, after its whole group, instead of one per feature.
                    edit.Commit();
                    edit.Invalidate();
                }

                _selectionManager.RemoveFromSelection(selectedFeatures);
            }
        }

        /// <summary>
        /// Returns the GPS row whose stamp is nearest to the given time, or null when the location
        /// table has no rows. Ties go to the earlier row.
        /// </summary>
        public SerializebleGPSInfo GetFrameGPSInfo(DateTime stamp)
        {
            var result = new SerializebleGPSInfo();
            // Invariant culture keeps the DataTable date literal in a form Select can parse on any
            // locale.
            string before = string.Format(CultureInfo.InvariantCulture, "Stamp <= #{0}#", stamp);
            string after = string.Format(CultureInfo.InvariantCulture, "Stamp > #{0}#", stamp);

            // Sorting each side towards the stamp makes the first row of each query the nearest
            // row on that side.
            var locationBefore = _locationTable.Select(before, "Stamp DESC").FirstOrDefault() as
                                            FramesDataSet.LocationRow;
            var locationAfter = _locationTable.Select(after, "Stamp ASC").FirstOrDefault() as
                                          FramesDataSet.LocationRow;
            FramesDataSet.LocationRow pivotPoint = null;
            if (locationBefore == null && locationAfter == null) {
                return null;
            }
            if (locationBefore == null) {
                pivotPoint = locationAfter;
            } else if (locationAfter == null) {
                pivotPoint = locationBefore;
            } else {
                TimeSpan diffBefore = stamp - locationBefore.Stamp;
                TimeSpan diffAfter = locationAfter.Stamp - stamp;
                // Example: stamp 10.4 s with rows at 10.0 s and 11.0 s gives 0.4 before and 0.6
                // after, so the earlier row is chosen.
                pivotPoint = Math.Abs(diffBefore.Ticks) <= Math.Abs(diffAfter.Ticks) ? locationBefore : locationAfter;
            }

            // Only position fields are copied; stamp, index and attitude keep their default values
            // in the result.
            result.altitude = pivotPoint.Altitude;
            result.lattitude = pivotPoint.Lattitude;
            result.longtitude = pivotPoint.Longtitude;

            return result;
        }

        /// <summary>
        /// Records the picked stream index, passes it to the view if the view supports camera
        /// selection, and reloads the current frame. GetCurrentFrame only seeks while stopped or
        /// paused.
        /// </summary>
        private void _thumbnailDisplay_NewCameraSelectedEvent(CameraWindow camera, Bitmap bmp)
        {
            _activeCamera = camera.StreamIndex;

            ISupportCameraIDSelection cameraSelection = Display.View as ISupportCameraIDSelection;

            if (cameraSelection != null)
                cameraSelection.SetSelectedCamID(_activeCamera);

            GetCurrentFrame();
        }

        /// <summary>
        /// Attached to the storage PlayModeEvent. Styles are reset first and then set for the mode;
        /// Resume and Resumed style by PlayDirection, and a stopped direction keeps only the
        /// default style.
        /// </summary>
        public void HandleButtonColorControl(PlayMode mode)
        {
            IPlayerControl player = Display;
            PlayDirection direction = PlayDirection;

            if (player == null) {
                Console.WriteLine("Problems with the Display @ HandleButtonColorControl");
                return;
            }
            // The reset clears the previous mode's highlight before the new one is applied.
            player.DefaultButtonStyle();
            switch (mode) {

                case PlayMode.Live:
                    // Live streams disable the play controls; the live-stream buttons are disabled
                    // as well while storage reports Running or Unknown.
                    player.EnablePlayControlButtons(false);
                    try {
                        // Any exception from the recording-mode query leaves the buttons as
                        // already set.
                        RecordingMode recordingMode = StorageClient.GetRecordingMode();
                        if (recordingMode == RecordingMode.Running || recordingMode == RecordingMode.Unknown) {
                            _display.EnableButtonStatus4LiveStreamMode(false);
                        }
                    }
                    catch (Exception) {
                        //skip errors
                    }
                    break;
                case PlayMode.Forward:
                    player.PlayButtonStyle();
                    break;
                case PlayMode.Reverse:
                    player.ReversePlayButtonStyle();
                    break;
                case PlayMode.Resume:
                case PlayMode.Resumed:
                    {
                        switch (direction) {
                            case PlayDirection.PlayForward:
                                player.PlayButtonStyle();
                                break;
                            case PlayDirection.PlayReverse:
                                player.ReversePlayButtonStyle();
                                break;
                        }
                    }
                    break;
                case PlayMode.Pause:
                case PlayMode.Stop:
                case PlayMode.Paused:
                case PlayMode.Stopped:
                    player.PauseButtonStyle();
                    break;
            }
        }

        /// <summary>
        /// While the recording has been left by a reverse press, live-stream button state changes
        /// are ignored so the playback buttons stay usable.
        /// </summary>
        public virtual void HandleSetRecordingMode(RecordingMode mode)
        {
            if (_reversePlayButtonPressedInRecordingMode)
                return;

            if (mode == RecordingMode.Running) {
                _display.EnableButtonStatus4LiveStreamMode(false);
                return;
            }

            // In any other mode the buttons are disabled only while stopped or paused, so during
            // playback they are left as they are.
            if (IsNotPlaying)
                _display.EnableButtonStatus4LiveStreamMode(false);
        }

        /// <summary>
        /// Hook called by RefreshDisplay with the startup settings' default view mode; the base
        /// version does nothing.
        /// </summary>
        protected virtual void UpdateRenderMode(string mode)
        {
        }

        /// <summary>
        /// Deletes every renderer bound to the removed layer, from the player display and then from
        /// the map. Each renderer list is copied first, so deleting does not change the sequence
        /// being enumerated.
        /// </summary>
        private void _layermanager_LayerRemoved(ILayerManager layermanager, ILayer layer)
        {
            ICanRenderLayers displayLayerRenderers = Display as ICanRenderLayers;
            if (displayLayerRenderers != null) {
                foreach (var renderer in displayLayerRenderers.GetLayerRenderers().ToList()) {
                    if (renderer.Layer == layer) {
                        displayLayerRenderers.DeleteLayerRenderer(renderer);
                    }
                }
            }

            displayLayerRenderers = _map as ICanRenderLayers;
            if (displayLayerRenderers != null) {
                foreach (var renderer in displayLayerRenderers.GetLayerRenderers().ToList()) {
                    if (renderer.Layer == layer) {
                        displayLayerRenderers.DeleteLayerRenderer(renderer);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the renderers that GetLayerRenderer builds for the new layer to the display and the
        /// map. The base GetLayerRenderer returns none, so only subclasses add anything.
        /// </summary>
        private void _layermanager_LayerAdded(ILayerManager layermanager, ILayer layer)
        {
            if (log.IsDebugEnabled)
                log.Debug("layermanager " + layermanager + " added layer:" + layer);

            ICanRenderLayers displayLayerRenderers = Display as ICanRenderLayers;
            if (displayLayerRenderers != null) {
                foreach (ILayerRenderer renderer in GetLayerRenderer(displayLayerRenderers, layer)) {
                    displayLayerRenderers.AddLayerRenderer(renderer);
                }
            }

            displayLayerRenderers = _map as ICanRenderLayers;
            if (displayLayerRenderers != null) {
                foreach (ILayerRenderer renderer in GetLayerRenderer(displayLayerRenderers, layer)) {
                    displayLayerRenderers.AddLayerRenderer(renderer);
                }
            }
            layer.LayerChangedEvent += layer_LayerChanged;
        }

        private void layer_LayerChanged(ILayer layer) {}

        /// <summary>
        /// Acknowledges every configured camera before the seek, so storage will deliver the target
        /// frame's images.
        /// </summary>
        public void GotoFrame(Guid frameId)
        {
            AckAllCamerasInConfiguration();
            _storageClient.GotoFrame(frameId);
        }

        /// <summary>
        /// Override point for renderers of a layer on one viewer; the base returns a new empty
        /// list.
        /// </summary>
        protected virtual List<ILayerRenderer> GetLayerRenderer(ICanRenderLayers viewer, ILayer layer)
        {
            List<ILayerRenderer> renderers = new List<ILayerRenderer>();

            return renderers;
        }

        /// <summary>
        /// Reads the first clicked feature's "GUID" attribute as a frame id; a value that is not a
        /// GUID makes the Guid constructor throw.
        /// </summary>
        private void renderer_FeatureClicked(ILayerRenderer layerrenderer, List<Feature> features)
        {
            if (features.Count > 0) {
                Guid id = new Guid(features[0].Attributes["GUID"].ToString());
                GotoFrame(id);
            }
        }

        /// <summary>
        /// Setting the display goes through SetDisplay, which also subscribes to the player's
        /// control events.
        /// </summary>
        public IPlayerControl Display
        {
            get { return _display; }
            set { SetDisplay(value); }
        }

        public IMap Map { get { return _map; } }

        public IEditLayerManager LayerManager {
            get { return _layerManager; }
        }

        public ILayerRendererManager LayerRendererManager {
            get { return _layerRendererManager; }
        }

        public CameraServerConfiguration CameraServerConfig { get { return _cameraServerConfiguration; } }

        /// <summary>
        /// Write-only: each assignment adds the delegate as one more subscriber, and nothing here
        /// removes one.
        /// </summary>
        public SetCameraServerConfigurationDelegate SetCameraServerConfigurationEvent
        {
            set { _setCameraServerConfigurationEvent += value.Invoke; }
        }


        /// <summary>
        /// Same add-only pattern for GPS updates, which SetGPSInfo raises.
        /// </summary>
        public SetGPSInfoDelegate SetGPSInfoEvent { set { _setGPSInfoEvent += value.Invoke; } }

        public StorageClient StorageClient { get { return _storageClient; } }

        public IWorkFlow ImageDataWorkflow { get { return _workflowImageData; } }

        public IWorkFlow GPSWorkflow { get { return _workflowGPSData; } }

        private void InitializeWorkFlow()
        {
            // The image workflow uses the threadless factory and the GPS workflow the simple one;
            // the factory field is switched between the two CreateWorkflow calls.
            _workFlowFactory = new ThreadlessWorkFlowFactory(_wfServiceProvider);
            _workflowImageData = CreateWorkflow(ConfigurationHelper.GetAbsoluteConfigurationPath("ObneNex.xml"));

            _workFlowFactory = new SimpleWorkFlowFactory(_wfServiceProvider);
            _workflowGPSData = CreateWorkflow(ConfigurationHelper.GetAbsoluteConfigurationPath("GPSWorkFlow.xml"));

            // After both workflows have started, the image workflow's operators receive the
            // storage client and this controller as view and as callback.
            _workflowImageData.SetOperatorBy<IStorageClientOperator, IStorageClient>(_storageClient);
            _workflowImageData.SetOperatorBy<IHasWorkFlowView, IWorkFlowView>(this);
            _workflowImageData.SetOperatorBy<IHasVoidCallback, IVoidCallback>(this);
        }

        /// <summary>
        /// Uses the factory in _workFlowFactory at the time of the call and starts the workflow
        /// before returning it.
        /// </summary>
        private IWorkFlow CreateWorkflow(string config)
        {
            IWorkFlow workflow = _workFlowFactory.CreateWorkFlow(config);
            workflow.Start();
            return workflow;
        }

        /// <summary>
        /// Mirrors the last mode reported by storage; nothing here sets it directly.
        /// </summary>
        public PlayMode CurrentPlayMode { get { return _curentPlayMode; } }

        public bool RecorderActive
        {
            get { return _recorderActive; }
            set { _recorderActive = value; }
        }

        /// <summary>
        /// Only Stopped and Paused count as not playing. Pause, Stop, Live, Forward and every other
        /// value count as playing.
        /// </summary>
        public bool IsNotPlaying { get { return CurrentPlayMode == PlayMode.Stopped || CurrentPlayMode == PlayMode.Paused; } }

        /// <summary>
        /// The setter forwards the value to the mediator by name. Example: PlayReverse is parsed as
        /// IPlayDirection.PlayReverse and sent as that member's integer.
        /// </summary>
        public PlayDirection PlayDirection
        {
            get { return _playDirection; }
            set
            {
                _playDirection = value;
                if (_mediator != null)
                    _mediator.SetPlayDirection((int)(IPlayDirection)Enum.Parse(typeof(IPlayDirection), _playDirection.ToString()));
            }
        }

        public bool SkipOnError { get { return _skipOnError; } set { _skipOnError = value; } }

        public ThumbnailView ThumbnailDisplay { get { return _thumbnailDisplay; } }

        /// <summary>
        /// The setter discards its value; changes go through SaveStartupSettings.
        /// </summary>
        public StartupSettings StartupSettings { get { return _startupSettings; } set {  } }

        public bool ShowFovMarker { get; set; }

        public string CurrentFile { get; set; }

        public int CurrentFrameNr { get; set; }

        public bool MultiViewActive { get; set; }

        /// <summary>
        /// SetGPSInfo sets it from each GPS record's index, and HandleFrame, the step checks and
        /// the error map key on it.
        /// </summary>
        public int CurrentFrameIndex { get; set; }

        /// <summary>
        /// Index before the last GPS record. HandleFrame compares it with CurrentFrameIndex to
        /// choose the direction in which to skip empty frames.
        /// </summary>
        public int PreviousFrameIndex { get; set; }

        public DateTime CurrentTimeStamp { get; set; }

        public SerializebleGPSInfo LastGPSPosition
        {
            get { return _lastGPSPosition; }
            // Also pushes the position to the position provider, so the two stay in sync.
            set { _lastGPSPosition = PositionProvider.GPSInfo = value; }
        }

        /// <summary>
        /// Raised as the last step of OnStorageHasFinishedInitialization, after the location table
        /// and layers are in place.
        /// </summary>
        public event EventHandler StorageHasFinishedInitialization;

        private event SetCameraServerConfigurationDelegate _setCameraServerConfigurationEvent;

        protected event SetGPSInfoDelegate _setGPSInfoEvent;

        public event EventHandler<WindowToggledEventArgs> ColorMapWindowToggled;
        public event EventHandler<WindowToggledEventArgs> ImmersiveViewWindowToggled;

        /// <summary>
        /// Raised each time UpdatePlayerControlAndMap rebuilds the travel path.
        /// </summary>
        public event TravelPathAddedEventHandler TravelPathAdded;

        /// <summary>
        /// Relayed from the storage client's progress reports.
        /// </summary>
        public event ProgressChangedEventHandler ProgressChanged;
        public event EventHandler CurrentFileChanged;
        /// <summary>
        /// Raised at the end of HandleFrame with a read-only view of the frame's objects after the
        /// GPS reordering.
        /// </summary>
        public event EventHandler<NewFrameEventArgs> NewFrame;

        #region Storage client

        /// <summary>
        /// Builds a Legacy client only when none exists; an existing client is kept as it is.
        /// </summary>
        private void ConnectToServer()
        {
            if (_storageClient == null)
                InitializeStorageClient();
        }

        private void InitializeStorageClient()
        {
            InitializeStorageClient(RecordingType.Legacy);
        }

        /// <summary>
        /// Builds a server client or a local reader for the given type, subscribes progress and
        /// mediator play mode, and leaves the remaining subscriptions to ConfigureStorageClient.
        /// </summary>
        private void InitializeStorageClient(RecordingType recordingType)
        {
            if (_useStorageServer)
                _storageClient = new StorageServerClient();
            else
                _storageClient = ConstructStorageReaderClient(recordingType);

            _storageClient.ProgressChanged += OnStorageClientProgressChanged;
            if (_mediator != null)
                _storageClient.PlayModeEvent += _mediator.SetPlayMode;

            ConfigureStorageClient();
        }

        /// <summary>
        /// The handler is copied to a local first, so a subscriber removed between the null check
        /// and the call cannot cause a null call.
        /// </summary>
        protected virtual void OnProgressChanged(ProgressChangedEventArgs args)
        {
            ProgressChangedEventHandler handler = ProgressChanged;
            if (handler != null)
                handler(this, args);
        }

        private void OnStorageClientProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            OnProgressChanged(e);
        }

        /// <summary>
        /// Maps each recording type to its reader client. The MDB client gets OpenMDB as a
        /// callback, and Unknown falls to the default case and throws.
        /// </summary>
        private StorageClient ConstructStorageReaderClient(RecordingType recordingType)
        {
            switch (recordingType) {
                case RecordingType.Legacy:
                    return new StorageReaderClient(new StorageReader(), _ladybugContextProvider, _graphicsContextProvider);
                case RecordingType.Pgr:
                    return new PgrStorageReaderClient(_ladybugContextProvider, _graphicsContextProvider);
                case RecordingType.Protobuf:
                    return new StorageReaderClient(new ProtobufStorageReader(), _ladybugContextProvider, _graphicsContextProvider);
                case RecordingType.Mdb:
                    return new MdbStorageReaderClient(_ladybugContextProvider, _graphicsContextProvider, Mediator, () => OpenMDB());
                case RecordingType.FramesImageDir:
                    return new StorageReaderClient(new FramesImageDirectoryReader(), _ladybugContextProvider, _graphicsContextProvider);
                default:
                    throw new ArgumentException("Cannot construct StorageReaderClient for unknown recording type");
            }
        }

        /// <summary>
        /// Wraps the current client in a layer-based client built from the mediator's selected
        /// layer.
        /// </summary>
        public void InitializeStorageClient(ILayer layer)
        {
            _storageClient = new LayerStorageReaderClient(_mediator.LayerManager.Selected, _storageClient);
        }

        /// <summary>
        /// Runs on the layer manager control's thread through Invoke. It removes any existing MDB
        /// layer and adds a fresh sketch provider with the MDB schema, and returns silently when no
        /// such control exists.
        /// </summary>
        private void OpenMDB()
        {
            if (_mediator.LayerManagerControl == null)
                return;

            var control = _mediator.LayerManagerControl as Control;
            if (control == null)
                return;

            control.Invoke((Action)(() => {
                ILayer existing = _mediator.LayerManager.LayerByName(MdbLayerSettings.LAYER_NAME);
                if (existing != null)
                    _mediator.LayerManager.Remove(existing);

                ILayerDataProvider provider = LayerDataProviderFactory.Get(_mediator.LayerManager, LayerDataProviderFormat.SKETCH, "", MdbStorageReaderClient.Schema());
                if (_mediator.LayerManagerControl != null)
                    _mediator.LayerManagerControl.Add(provider);
            }));
        }

        private void InitStorage()
        {
            InitStorage(RecordingType.Legacy);
        }

        /// <summary>
        /// Only builds a client when none exists; ReconfigureStorage clears the old one first so
        /// this can build the new type.
        /// </summary>
        private void InitStorage(RecordingType recordingType)
        {
            if (StorageClient == null)
                InitializeStorageClient(recordingType);
        }

        /// <summary>
        /// Resolves an assembly from "&lt;simple name&gt;.dll" in the working directory. If no such
        /// file exists, the entry assembly is returned.
        /// </summary>
        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            string assemblyName = args.Name.Split(',').First();
            new AssemblyName(assemblyName);
            if (File.Exists(assemblyName + ".dll"))
                return Assembly.LoadFrom(assemblyName + ".dll");
            return Assembly.GetEntryAssembly();
        }

        /// <summary>
        /// A server client is given up to 20 × 50 ms = 1 s to report that it has closed.
        /// </summary>
        private void CloseStorageConnection()
        {
            if (log.IsDebugEnabled) log.Debug("CloseStorageConnection");
            if (_storageClient != null) {
                // Every client is closed; only server clients are then polled until they report
                // closed.
                _storageClient.Close();
                if (_storageClient is StorageServerClient) {
                    for (int retries = 0; !_storageClient.ConnectionIsClosed() && retries < 20; retries++)
                        Thread.Sleep(50);
                }
            }
        }

        /// <summary>
        /// Switches to a server client for the given URL, built directly so the URL is used. Legacy
        /// is recorded as the type so a later ReconfigureStorage(true) keeps this client.
        /// </summary>
        private void ConnectToServer(string url)
        {
            if (log.IsDebugEnabled) log.Debug("ConnectToServer:" + url);
            CloseStorageConnection();
            _useStorageServer = true;
            _recordingType = RecordingType.Legacy;
            _storageClient = new StorageServerClient(url);
            _storageClient.ProgressChanged += OnStorageClientProgressChanged;
            if (_mediator != null)
                _storageClient.PlayModeEvent += _mediator.SetPlayMode;
            ConfigureStorageClient();
        }

        /// <summary>
        /// For a storage server, waits up to 20 × 50 ms = 1 s for the connection to open before
        /// subscribing.
        /// </summary>
        private void ConfigureStorageClient()
        {
            int retries = 0;
            if (_useStorageServer) {
                for (; _storageClient.ConnectionIsClosed() && retries < 20; retries++)
                    Thread.Sleep(50);
            }

            // Live images arrive only from a server client; local readers deliver frames through
            // NewFrameEvent.
            if (_storageClient is StorageServerClient)
                ((StorageServerClient)_storageClient).NewImageEvent += HandleLiveImage;

            _storageClient.UserCanHandleRawLadybug = true;
            _storageClient.NewFrameEvent += HandleFrame;
            _storageClient.RecordingModeEvent += HandleSetRecordingMode;
            _storageClient.StorageReadyEvent += OnStorageHasFinishedInitialization;
            // Multicast handlers run in subscription order, so the play mode is stored before the
            // button styles are applied.
            _storageClient.PlayModeEvent += HandleCurrentPlayMode;
            _storageClient.PlayModeEvent += HandleButtonColorControl;

            // Points the image workflow's storage operator at the new client. During construction
            // the workflow does not exist yet, so InitializeWorkFlow does this instead.
            if (_workflowImageData != null)
                _workflowImageData.SetOperatorBy<IStorageClientOperator, IStorageClient>(_storageClient);

            RegisterGPSUser();
        }

        /// <summary>
        /// Only logs; no GPS registration is made here.
        /// </summary>
        private void RegisterGPSUser()
        {
            if (log.IsDebugEnabled) log.Debug("RegisterGPSUser");
        }

        /// <summary>
        /// A null map clears the reference without a refresh; a map is wired through RefreshMap.
        /// </summary>
        public void SetMap(IMap map)
        {
            if (log.IsDebugEnabled) log.Debug("SetMap");
            _map = map;
            if (_map != null)
                RefreshMap(_map);
        }

        /// <summary>
        /// A non-null display becomes current and is subscribed. The play controls start disabled
        /// and are enabled once a location table arrives.
        /// </summary>
        private void SetDisplay(IPlayerControl display)
        {
            if (log.IsDebugEnabled) log.Debug("SetDisplay");
            if (display != null) {
                RefreshDisplay(display);
                SubscribeEvents(display);
            }
            Display.EnablePlayControlButtons(false);
        }

        /// <summary>
        /// Routes each player control to its handler; calling this twice on one display subscribes
        /// twice.
        /// </summary>
        private void SubscribeEvents(IPlayerControl display)
        {
            if (log.IsDebugEnabled) log.Debug("SubscribeEvents");
            display.PlayEvent += display_PlayEvent;
            display.PauseEvent += display_PauseEvent;
            display.ReversePlayEvent += display_ReversePlayEvent;
            display.StepBackEvent += display_StepBackEvent;
            display.StepForwardEvent += display_StepForwardEvent;
            display.GotoFrameEvent += display_GotoFrameEvent;
            display.GotoEndEvent += display_GotoEndEvent;
            display.GotoStartEvent += display_GotoStartEvent;
            display.RewindEvent += display_RewindEvent;
            display.FastForwardEvent += display_FastForwardEvent;
            display.HomeEvent += display_HomeEvent;
            display.VideoIndexChangedEvent += display_VideoIndexChangedEvent;
            display.BrightnessChangedEvent += display_BrightnessChangedEvent;
            display.TakeSnapShotEvent += display_TakeSnapShotEvent;
            display.SaveEquirectangleEvent += SnapShotEquiRectangular;
            display.PlaySpeedEvent += SetPlaySpeed;
        }

        private void SetPlaySpeed(double speed)
        {
            if (speed < 0 || _storageClient == null)
                return;

            // Speeds up to 1 skip no frames; above that the whole part minus one is skipped.
            // Example: 3.7 skips 2 frames, 1.5 skips 0. Negative speeds are ignored.
            int skippedFrames = speed > 1 ? (int)(speed - 1) : 0;
            _storageClient.SetSkippedFrames(skippedFrames);

            // Only local reader clients take the exact speed; other clients get the skipped-frame
            // count alone.
            var readerClient = _storageClient as StorageReaderClient;
            if (readerClient != null)
                readerClient.SetSpeed(speed);
        }

        /// <summary>
        /// Only a local reader client supports time-based playback; for other clients the call does
        /// nothing.
        /// </summary>
        public void SetTimeBasedPlayback(bool value)
        {
            var readerClient = _storageClient as StorageReaderClient;
            if (readerClient != null)
                readerClient.SetTimeBasedPlayBack(value);
        }

        #endregion

        /// <summary>
        /// Hook for subclasses; the base only logs.
        /// </summary>
        public virtual void display_BrightnessChangedEvent(double brightness, double colourMax, double colourMin)
        {
            if (log.IsDebugEnabled) log.Debug("display_BrightnessChangedEvent");
        }

        /// <summary>
        /// Hook for subclasses; the base only logs.
        /// </summary>
        public virtual void display_HomeEvent()
        {
            if (log.IsDebugEnabled) log.Debug("display_HomeEvent");
        }

        private void display_RewindEvent(object sender, EventArgs e)
        {
            // Jumps back 10 frames and stops at frame 0.
            GotoFrame(Math.Max(CurrentFrameIndex - 10, 0));
        }

        /// <summary>
        /// Goes through GotoFrame(int), so the seek stops play direction and acknowledges cameras.
        /// Example: index 95 with 100 rows goes to 99.
        /// </summary>
        private void display_FastForwardEvent(object sender, EventArgs e)
        {
            if (_locationTable != null) {
                // Jumps forward 10 frames and stops at the last row of the location table.
                GotoFrame(Math.Min(CurrentFrameIndex + 10, _locationTable.Rows.Count - 1));
            }
        }

        /// <summary>
        /// Pauses, acknowledges all cameras and seeks the first frame, through HandleGotoFrame.
        /// </summary>
        public virtual void display_GotoStartEvent()
        {
            HandleGotoFrame(GotoFrameModes.FirstFrame);
        }

        public virtual void display_GotoEndEvent()
        {

            // This undoes the reverse press made while recording: it returns to the live stream
            // and clears the flag, so a second End press goes to the last frame.
            if (RecorderActive && _reversePlayButtonPressedInRecordingMode) {
                _reversePlayButtonPressedInRecordingMode = false;
                _display.EnableButtonStatus4LiveStreamMode(false);
                _display.SetVideoRange(0);
                _storageClient.OpenLiveStream();
                AckAllCamerasInConfiguration();
                return;
            }

            HandleGotoFrame(GotoFrameModes.LastFrame);
        }

        /// <summary>
        /// HandleGotoFrame stops stepping at the last row of the location table.
        /// </summary>
        public virtual void display_StepForwardEvent()
        {
            HandleGotoFrame(GotoFrameModes.NextFrame);
        }

        public virtual void display_StepBackEvent()
        {
            HandleGotoFrame(GotoFrameModes.PreviousFrame);
        }

        /// <summary>
        /// While the recorder is active, the first reverse press does not play backwards. It
        /// reopens the current recording and plays forward, and the flag records that the live
        /// stream was left.
        /// </summary>
        public virtual void display_ReversePlayEvent()
        {
            PlayDirection = PlayDirection.PlayReverse;
            if (RecorderActive && !_reversePlayButtonPressedInRecordingMode) {
                _reversePlayButtonPressedInRecordingMode = true;
                PlayDirection = PlayDirection.PlayForward;
                _display.EnableButtonStatus4LiveStreamMode(true);
                Switch2PlayMode(true);
            } else {
                // StartPlaying(false) is the reverse counterpart of StartPlaying(true) in
                // display_PlayEvent.
                _storageClient.StartPlaying(false);
            }
        }

        /// <summary>
        /// Pause works as a seek to the current frame, which pauses storage and reloads the frame.
        /// </summary>
        public virtual void display_PauseEvent()
        {
            if (log.IsDebugEnabled) log.Debug("display_PauseEvent");
            HandleGotoFrame(GotoFrameModes.CurrentFrame);
        }

        public virtual void display_PlayEvent()
        {
            if (log.IsDebugEnabled) log.Debug("display_PlayEvent");
            PlayDirection = PlayDirection.PlayForward;
            _storageClient.StartPlaying(true);
        }

        /// <summary>
        /// Hook for subclasses; the base only logs.
        /// </summary>
        public virtual void display_TakeSnapShotEvent()
        {
            if (log.IsDebugEnabled) log.Debug("display_TakeSnapShotEvent");
        }

        /// <summary>
        /// The slider value is a row index in the location table.
        /// </summary>
        public virtual void display_VideoIndexChangedEvent(int index)
        {
            if (log.IsDebugEnabled) log.Debug("display_VideoIndexChangedEvent");
            GotoIndexedFrame(index);
        }

        /// <summary>
        /// Clearing _getFirstFrame stops OnStorageHasFinishedInitialization from jumping to frame 0
        /// after this reopen; that handler then sets the flag back to true.
        /// </summary>
        private void Switch2PlayMode(bool getCurrentRecording)
        {
            if (log.IsDebugEnabled) log.Debug("Switch2PlayMode");
            string recordingPath = _storageClient.GetCurrentRecording();
            _getFirstFrame = false;
            // Reopens the recording that storage reports as current; the storage-ready handler
            // runs again after this.
            _storageClient.OpenRecording(recordingPath, true, false);
        }

        /// <summary>
        /// Indices outside [0, row count) are ignored. Play direction is reset to stopped because
        /// this is an explicit seek.
        /// </summary>
        private void GotoIndexedFrame(int index)
        {
            if (log.IsDebugEnabled) log.Debug("GotoIndexedFrame");
            if (_locationTable == null)
                return;
            if (index >= _locationTable.Rows.Count)
                return;
            if (index < 0) return;
            PlayDirection = PlayDirection.PlayStopped;

            // The row index selects the frame GUID that storage seeks to.
            FramesDataSet.LocationRow locationRow = _locationTable.Rows[index] as FramesDataSet.LocationRow;
            AckAllCamerasInConfiguration();
            _storageClient.GotoFrame(locationRow.GUID);
        }

        /// <summary>
        /// Receives images pushed by a server client. Null images are ignored; otherwise the image
        /// goes into the workflow and the view is redrawn.
        /// </summary>
        private void HandleLiveImage(SerializebleImage liveImg)
        {
            if (liveImg == null) {
                return;
            }

            ImageHandler(liveImg);
            Display.View.RenderDisplay();
        }

        /// <summary>
        /// Exchanges two list entries in place; HandleFrame uses it to move GPS to the front.
        /// </summary>
        private void Swap<T>(List<T> list, int index1, int index2)
        {
            T temp = list[index1];
            list[index1] = list[index2];
            list[index2] = temp;
        }

        #region Handle Incoming data

        /// <summary>
        /// Reorders the frame so a GPS record, if present, sits at index 0; GPS must be applied
        /// before images so CurrentFrameIndex and the stamp belong to this frame. Assumes o is a
        /// List&lt;TelvirenObject&gt;; any other type gives a null list and throws on FindIndex.
        /// </summary>
        public virtual void HandleFrame(object o)
        {
            List<TelvirenObject> result = o as List<TelvirenObject>;

            //put gpsinfo up first for correct stamp 
            int gpsIndex = result.FindIndex(T => T != null && T.GetType() == typeof(SerializebleGPSInfo));
            // Index 0 needs no swap and -1 means no GPS record; only a positive index is moved to
            // the front.
            if (gpsIndex > 0) {
                Swap(result, 0, gpsIndex);
            }

            var imageArrayList = new List<SerializebleImage>();
            bool gotImage = false;
            bool gotLadybugImage = false;

            // One pass sorts the frame's objects by type; null entries only matter when storage
            // holds an error.
            for (int i = 0; i < result.Count; i++) {
                TelvirenObject in_obj = result[i];

                // A null entry together with a pending storage error records that error against
                // the current frame and clears it, so each error is stored once.
                if (in_obj == null && !string.IsNullOrEmpty(_storageClient.Error)) {
                    Errors[CurrentFrameIndex] = _storageClient.Error;
                    _storageClient.Error = string.Empty;
                }

                // Plain images are collected and inserted together after the loop, while ladybug
                // images are inserted one by one as they are met.
                if (in_obj is SerializebleImage) {
                    gotImage = true;
                    imageArrayList.Add(in_obj as SerializebleImage);
                } else if (in_obj is SerializablePose) {
                    SerializablePose pose = (SerializablePose)in_obj;
                    SetPose(new Pose(pose.Qw, pose.Qx, pose.Qy, pose.Qz));
                } else if (in_obj is SerializebleGPSInfo) {
                    SetGPSInfo(in_obj);
                } else if (in_obj is SerializableLadybugImage) {
                    gotLadybugImage = true;
                    ImageHandler(in_obj);
                }
            }

            // Example: three plain images in a frame become one array of three, inserted once.
            if (gotImage) {
                var imageArray = new SerializebleImageArray(1, 1, imageArrayList.ToArray());
                ImageHandler(imageArray);
            }

            // A frame with a recorded error is treated as having no ladybug image, so with
            // SkipOnError it is skipped like an empty frame.
            if (Errors.ContainsKey(CurrentFrameIndex)) {
                gotLadybugImage = false;
                if (IsNotPlaying && !SkipOnError)
                    MessageBox.Show(Errors[CurrentFrameIndex]);
            }

            // Skips over empty frames in the direction of travel. Example: previous 4, current 5
            // goes to 6; previous 6, current 5 goes to 4. Equal indices count as backwards.
            if (!gotImage && !gotLadybugImage && IsNotPlaying && SkipOnError)
                GotoFrame(CurrentFrameIndex + (PreviousFrameIndex < CurrentFrameIndex ? 1 : -1));

            // The view is redrawn and NewFrame raised even when a skip seek was just requested.
            Display.View.RenderDisplay();
            if (NewFrame != null) {
                NewFrame(this, new NewFrameEventArgs(result.AsReadOnly()));
            }
        }

        /// <summary>
        /// Every image form is wrapped as a SerializebleImageArray under camera id -1 before it
        /// enters the workflow. Ladybug images are passed on unchanged.
        /// </summary>
        public virtual void ImageHandler(object o)
        {
            if (_workflowImageData == null || _storageClient == null) {
                return;
            }

            // Include Last GPS position if available so that it can be used in the streaming cases
            // where GPS positions aren't given with every image 
            if (LastGPSPosition != null) {
                // The last known position is written into the workflow config under
                // "SerializebleGPSInfo" before every insert.
                _workflowImageData.SetConfig("SerializebleGPSInfo", LastGPSPosition);
            }
            _workflowImageData.GetConfig("unpacktype");
            // The timer is restarted for each insert, whatever the image type.
            _imageTimer.Reset();
            _imageTimer.Start();
            if (o is SerializebleImageArray) {
                SerializebleImageArray si = o as SerializebleImageArray;
                // The packet's type name is the data type the workflow routes on; -1 is passed as
                // the camera id.
                _workflowImageData.Insert(new Packet(
                    new Pair<int, SerializebleImageArray>(-1, si), Packet.DISPOSE_TYPE.DISPOSABLE,
                    "SerializebleImageArray2CamIdLordeTecArray"));
                // Clears the received camera id list for this insert.
                AddCAMIDs2ReceivedCAMIDsList(si);
            } else if (o is SerializebleImage) {
                SerializebleImage si = o as SerializebleImage;
                var list = new List<SerializebleImage>();
                list.Add(si);
                var sia = new SerializebleImageArray(1, 1, list.ToArray());
                _workflowImageData.Insert(new Packet(
                    new Pair<int, SerializebleImageArray>(-1, sia), Packet.DISPOSE_TYPE.DISPOSABLE,
                    "SerializebleImageArray2CamIdLordeTecArray"));
                AddCAMIDs2ReceivedCAMIDsList(sia);
            } else if (o is SerializableLadybugImage) {
                _workflowImageData.Insert(new Packet(
                    o, Packet.DISPOSE_TYPE.DISPOSABLE,
                    "SerializebleLadyBugImage"));
            }
        }

        private void AddCAMIDs2ReceivedCAMIDsList(SerializebleImageArray d)
        {
            _lastReceivedCAMIDs.Clear();
        }



        /// <summary>
        /// Overridable sinks; SetWorkFlowResult calls the overload that matches each result type,
        /// and the base versions do nothing.
        /// </summary>
        public virtual void ProcessImage(Bitmap bmp)
        {
        }

        public virtual void ProcessImage(SerializebleImage si)
        {

        }

        public virtual void ProcessImage(Pair<int, Bitmap> pair)
        {
        }

        public virtual void ProcessImage(List<Pair<int, LordeTec>> data)
        {
        }

        /// <summary>
        /// Accepts only an object whose exact type is GPSPositions. An empty byte array leaves the
        /// current table; otherwise the table is decompressed, replaced and the map and slider
        /// rebuilt.
        /// </summary>
        public virtual void HandleGPSPositions(object o)
        {
            if (log.IsDebugEnabled) log.Debug("HandleGPSPositions");
            if (o.GetType() != typeof(GPSPositions)) {
                return;
            }
            GPSPositions packet = (GPSPositions)o;
            if (packet != null && packet.GPSListByteArray.Length > 0) {
                MemoryStream gPSListByteArray = new MemoryStream(packet.GPSListByteArray);
                _locationTable = _storageClient.DecompressDataTable(gPSListByteArray);
                gPSListByteArray.Dispose();

                UpdatePlayerControlAndMap();
            }
        }

        /// <summary>
        /// Rebuilds map layers from the location table, raises TravelPathAdded, refreshes dynamic
        /// layers and sets the slider range to the row count. Play controls are enabled only when
        /// startup streaming is off and the mode is not Live.
        /// </summary>
        private void UpdatePlayerControlAndMap()
        {
            TravelPath travelPath = AddTravelPathLayer(_locationTable);
            // NMEA layers are added after the travel path, so when NMEA files exist the map extent
            // ends at the last NMEA layer.
            AddNMEAPath();
            _currentTravelPath = travelPath;

            if (TravelPathAdded != null)
                TravelPathAdded(this, travelPath);

            if (_layerManager != null)
                _layerManager.RefreshDynamicLayers();

            if (_locationTable != null)
                Display.SetVideoRange(_locationTable.Rows.Count);
            else {
                Display.SetVideoRange(0);
            }
            if (!_startupSettings.UseStartupStreaming) {
                if (_curentPlayMode != PlayMode.Live) {
                    Display.EnablePlayControlButtons(true);
                }
            }
        }

        /// <summary>
        /// Attached to the storage PlayModeEvent ahead of HandleButtonColorControl.
        /// </summary>
        public virtual void HandleCurrentPlayMode(PlayMode mode)
        {
            _curentPlayMode = mode;
        }

        /// <summary>
        /// Runs when storage reports it is ready. The camera config has to come first, because
        /// AckAllCamerasInConfiguration reads it before the first GotoFrame.
        /// </summary>
        private void OnStorageHasFinishedInitialization()
        {

            HandleCameraConfig(_storageClient.GetCameraServerConfig());
            // The slider is reset to 0 before the new table is loaded.
            Display.SetVideoIndex(0);

            if (_locationTable != null) {
                // The old table is disposed before the reference is replaced.
                _locationTable.Dispose();
            }

            // The cast gives null if storage returns another type, and UpdatePlayerControlAndMap
            // then sets a range of 0.
            _locationTable = _storageClient.GetGPSPositions() as FramesDataSet.LocationDataTable;
            UpdatePlayerControlAndMap();
            // Live sessions register as a viewer instead of seeking. Recordings go to the start
            // unless a reopen asked to keep the position.
            if (_live) {
                _storageClient.RegisterViewer();
            } else if (_getFirstFrame) {
                _storageClient.GotoFrame(GotoFrameModes.FirstFrame, 0);
            }
            // Restored here so that only one reopen keeps its position.
            _getFirstFrame = true;

            EventHandler storageHasFinishedInitialization = StorageHasFinishedInitialization;
            if (storageHasFinishedInitialization != null) {
                storageHasFinishedInitialization(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Replaces the travel path, its simplified layer and the annotation layer. A path made of
        /// a single point has a zero-area extent, so the map is centred on it instead of being
        /// zoomed to it.
        /// </summary>
        private TravelPath AddTravelPathLayer(FramesDataSet.LocationDataTable GPSList)
        {
            TravelPath newGPSPath = new TravelPath(GPSList);
            // Replace is called for each derived layer in turn: the travel path, its simplified
            // form and, when a file is open, the annotation layer.
            _layerManager.Replace(newGPSPath);

            var newGPSPathfirstlayer = new SimplyfiedTravelPath(newGPSPath);
            _layerManager.Replace(newGPSPathfirstlayer);

            Envelope ext = newGPSPath.FeatureCollection.Extent;
            if (ext.MaxX == ext.MinX && ext.MaxY == ext.MinY) {
                _map.Center = new NetTopologySuite.Geometries.Point(ext.Centre.X, ext.Centre.Y);
            } else {
                _map.Extent = newGPSPath.FeatureCollection.Extent;
            }

            // The annotation layer is only created once CurrentFile is set, because FileInfo throws on a null path.
            if (!string.IsNullOrEmpty(CurrentFile)) {
                AnnotationLayer annotation = new AnnotationLayer(new FileInfo(CurrentFile), _mediator);
                _layerManager.Replace(annotation);
            }

            // The GPS workflow's map operator is pointed at the current map on every rebuild.
            _workflowGPSData.SetOperatorBy<IHasMap, IMap>(_map);

            return newGPSPath;
        }

        /// <summary>
        /// Public entry taking a plain configuration; the private overload also accepts the
        /// compressed form.
        /// </summary>
        public void HandleCameraConfig(CameraServerConfiguration csc)
        {
            HandleCameraConfig(csc as object);
        }

        /// <summary>
        /// Accepts either a compressed or a plain camera configuration and ignores every other
        /// type. After a config change, all resettable workflow operators are reset.
        /// </summary>
        private void HandleCameraConfig(object o)
        {
            if (log.IsDebugEnabled) log.Debug("HandleCameraConfig");
            if (o == null)
                return;
            Type type = o.GetType();
            // Exact type matching is used, so subclasses of either type are ignored.
            if (type != typeof(SerializebleCompressedCameraServerConfig) && type != typeof(CameraServerConfiguration))
                return;
            if (type == typeof(SerializebleCompressedCameraServerConfig))
                _cameraServerConfiguration = CameraServerConfiguration.DecompressCameraConfig(o as SerializebleCompressedCameraServerConfig);
            else
                _cameraServerConfiguration = o as CameraServerConfiguration;

            // Subscribers get the new configuration before workflow operators are reset.
            if (_setCameraServerConfigurationEvent != null) {
                _setCameraServerConfigurationEvent(_cameraServerConfiguration);
            }

            if (_workflowImageData != null) {
                List<IBaseOperator> filterOperators = _workflowImageData.GetOperatorsByInterface<IAmResettable>();
                foreach (IBaseOperator filterOperator in filterOperators) {
                    (filterOperator as IAmResettable).Reset();
                }
            }
        }


        /// <summary>
        /// This method is the underlying implementation of IWorkFlowView
        /// interface. The work flow engine calls it with the processed
        /// result, which is handed on to ProcessImage.
        /// </summary>
        public void SetWorkFlowResult(IPacket p)
        {
            if (log.IsDebugEnabled) log.Debug("SetWorkFlowResult");

            // Dispatches on the packet's data type string, so these names must match the producing
            // operators exactly.
            if ("List<Bitmap>".Equals(p.DataType())) {
                var bitmapArray = p.Data() as List<Bitmap>;
                if (bitmapArray != null)
                    foreach (Bitmap bmp in bitmapArray) {
                        ProcessImage(bmp);
                    }
            } else if ("List<Pair<int, Bitmap>>".Equals(p.DataType())) {
                var pairArray = p.Data() as List<Pair<int, Bitmap>>;
                if (pairArray != null)
                    foreach (var pair in pairArray) {
                        ProcessImage(pair);
                    }
            } else if ("List<Pair<int, LordeTec>>".Equals(p.DataType())) {
                var pairArray = p.Data() as List<Pair<int, LordeTec>>;
                // The list is passed on even when the cast gives null.
                ProcessImage(pairArray);
            } else if ("SerializebleImageArray".Equals(p.DataType())) {
                // Each image in the array reaches ProcessImage on its own.
                foreach (var img in (p.Data() as SerializebleImageArray).images) {
                    ProcessImage(img);
                }
            }
        }
        #endregion

        #region abstract methods


        /// <summary>
        /// Receives the quaternion from a frame's pose record in HandleFrame; the base does
        /// nothing.
        /// </summary>
        public virtual void SetPose(IPose pose)
        {

        }

        #endregion

        #region Utility Methods

        /// <summary>
        /// VisualizersManager has a protected setter, so a subclass sets it before visualizers are
        /// refreshed.
        /// </summary>
        private void RefreshVisualizers()
        {
            VisualizersManager.RefreshVisualizers();
        }

        #endregion

        #region Provide ITelvirenBaseControler interface to outside world

        /// <summary>
        /// Adopts the map and subscribes to its base layer changes; each call adds one more
        /// subscription.
        /// </summary>
        public void RefreshMap(IMap iMap)
        {
            _map = iMap;
            _map.BaseLayerChanged += OnMapBaseLayerChanged;
            RefreshVisualizers();
        }

        /// <summary>
        /// A null display is ignored. Otherwise it becomes current, the startup default view mode
        /// is applied if one is set, and visualizers are refreshed.
        /// </summary>
        public void RefreshDisplay(IPlayerControl display)
        {
            if (log.IsDebugEnabled) log.Debug("RefreshDisplay");
            if (display == null) return;
            _display = display;

            if (_startupSettings != null && _startupSettings.DefaultViewMode != null)
                UpdateRenderMode(_startupSettings.DefaultViewMode);

            RefreshVisualizers();
        }

        private void Display_ViewChanged(IPlayerControl caller, ViewInfo i)
        {
            if (log.IsDebugEnabled) log.Debug("Display_ViewChanged");
        }

        #endregion

        #region Interface to satisfy IAlsaLia

        /// <summary>
        /// Shutdown order: map, display and visualizers close first, then both workflows stop, then
        /// the storage connection closes.
        /// </summary>
        public void UnLoad()
        {
            if (log.IsDebugEnabled) log.Debug("UnLoad");

            if (_map != null)
                _map.Close();
            if (Display != null)
                Display.Close();

            foreach (IVisualizer visualizer in VisualizersManager.Visualizers)
                visualizer.Close();

            _workflowImageData.Stop();
            _workflowGPSData.Stop();
            CloseStorageConnection();
        }

        /// <summary>
        /// Clears all layers and resets the map before connecting to the server, then disables play
        /// controls until data arrives.
        /// </summary>
        public void OpenStream(string url)
        {
            _layerManager.Clear();
            if (_map != null)
                _map.Init();
            ConnectToServer(url);
            Display.EnablePlayControlButtons(false);
        }

        /// <summary>
        /// Opens a file, or, for a directory, first tries index.hrs inside it and then its first
        /// *.idx file. Returns false when nothing could be opened.
        /// </summary>
        public bool OpenFile(string file)
        {
            FileInfo fi = new FileInfo(file);
            if (fi.Exists) {
                // When the folder lacks full access, the user decides whether to continue; a No
                // answer makes OpenFile return false.
                bool hasFullAccess = DirectoryAnalyzer.HasFullAccess(fi.Directory);
                var doContinue = true;
                if (!hasFullAccess) {
                    doContinue = MessageBoxEx.Show("Please correct the Folder access writes, continue at own risk?", "Insufficient rights detected for accessing the recording", MessageBoxButtons.YesNo, 10000) == DialogResult.Yes;
                }
                if (doContinue) {
                    Display.RefreshDisplay();
                    // Builds a client only if none exists; ConfigureStorage then rebuilds it for
                    // the file's recording type.
                    ConnectToServer();
                    ConfigureStorage(file);
                    // The tile cache path of the previous recording is removed before CurrentFile
                    // changes, because it is derived from CurrentFile.
                    if (!string.IsNullOrEmpty(CurrentFile))
                        Map.RemovePathFromCache(Path.Combine(Path.GetDirectoryName(CurrentFile), "Tiles"));
                    CurrentFile = file;
                    Map.AddPathToCache(Path.Combine(Path.GetDirectoryName(file), "Tiles"));

                    OnFileOpened(file);

                    return true;
                }
            } else if (Directory.Exists(file)) {
                var indexfile = Path.Combine(fi.FullName, "index.hrs");
                // Example: a folder "rec" first tries "rec/index.hrs". That path goes through the
                // file branch, and if it does not exist the call returns false.
                if (OpenFile(indexfile))
                    return true;

                // Falls back to the first *.idx file the directory listing returns.
                var idxfile = new DirectoryInfo(file).GetFiles("*.idx").FirstOrDefault();
                if (idxfile != null)
                    return OpenFile(idxfile.FullName);
            }

            return false;
        }

        /// <summary>
        /// Per-frame errors from the previous recording are cleared before CurrentFileChanged is
        /// raised.
        /// </summary>
        protected virtual void OnFileOpened(string file)
        {
            RefreshVisualizers();
            Errors.Clear();

            if (CurrentFileChanged != null)
                CurrentFileChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// After a base layer change, the open recording's Tiles folder is added to the map cache
        /// again.
        /// </summary>
        private void OnMapBaseLayerChanged(string baselayername)
        {
            if (!string.IsNullOrEmpty(CurrentFile))
                Map.AddPathToCache(Path.Combine(Path.GetDirectoryName(CurrentFile), "Tiles"));
        }

        /// <summary>
        /// The recording is added by the folder that holds the file, not by the file itself.
        /// </summary>
        public void AddFile(string file)
        {
            _storageClient.AddRecording(Path.GetDirectoryName(file));
        }

        /// <summary>
        /// Plays the recordings in the folders of <paramref name="path"/> as one, with the reader
        /// of such recordings; the first one's index is the current file.
        /// </summary>
        public void OpenDirectory(string path)
        {
            // Example: subfolders a and b, where only b has index.hrs, give b/index.hrs. With
            // none, nothing is opened.
            string first = Directory.GetDirectories(path).Select(d => Path.Combine(d, "index.hrs")).FirstOrDefault(File.Exists);
            if (first == null)
                return;
            // Switches to a local Legacy reader first, so the directory is opened by that reader.
            ReconfigureStorage(false);
            CurrentFile = first;
            OnFileOpened(first);
            _storageClient.OpenDirectory(path);
        }

        #region Virtual Cam Controls
        /// <summary>
        /// Enabling merges the virtual camera workflow and passes it the camera config and a 1920
        /// by 1080 size; disabling removes that workflow. Without an image workflow nothing
        /// changes.
        /// </summary>
        public void SetVirtualCam(bool enable)
        {
            var virtualcamConfig = ConfigurationHelper.GetAbsoluteConfigurationPath("VirtualCameraAddon.xml");
            if (_workflowImageData == null)
                return;

            if (enable) {

                var parameters = new Dictionary<string, string>() {
                                                                      { "width", "1920" },
                                                                      { "height", "1080" }
                                                                  };

                _workflowImageData.MergeWorkFlow(virtualcamConfig);
                _workflowImageData.SetOperatorBy<IHasCameraServerConfiguration, CameraServerConfiguration>(
                    _cameraServerConfiguration);
                _workflowImageData.SetOperatorBy<IHasDictionary, IDictionary<string, string>>(parameters, "VCAM_Convert2equirectangular");
            } else
                _workflowImageData.RemoveWorkFlow(virtualcamConfig);
        }
        #endregion

        /// <summary>
        /// An empty path is ignored. Otherwise it is saved in the startup settings and then sent to
        /// storage.
        /// </summary>
        public void SetRecordingPath(string recordingPath)
        {
            if (!string.IsNullOrEmpty(recordingPath)) {
                _startupSettings.RecordingPath = recordingPath;
                SaveStartupSettings(_startupSettings);
                _storageClient.SetRecordingPath(recordingPath);
            }
        }

        #region Entities export

        /// <summary>
        /// Filters entities.xml down to the given ids into export.xml, applies an XSL template the
        /// user picks, and writes the result to a file the user names. Nothing happens when
        /// filtering fails or the user cancels either dialog.
        /// </summary>
        public void ExportEntities(IEnumerable<string> ids)
        {
            string recordingDirectory = Path.GetDirectoryName(CurrentFile);
            var entitiesFile = new FileInfo(Path.Combine(recordingDirectory, "entities\\entities.xml"));
            var exportFile = new FileInfo(Path.Combine(recordingDirectory, "entities\\export.xml"));

            if (CreateFilteredEntitiesFile(ids, entitiesFile, exportFile, "//EntityDescription", "ID") && entitiesFile.Exists) {
                var open = new OpenFileDialog {
                                                  Title = "Select export template",
                                                  Filter = "Template Files (*.xsl)|*.xsl"
                                              };
                if (open.ShowDialog() == DialogResult.OK) {
                    string template = open.FileName;
                    var save = new SaveFileDialog {
                                                      Title = "Save File",
                                                      Filter = "Output Files (*.xml)|*.xml"
                                                  };
                    if (save.ShowDialog() == DialogResult.OK) {
                        var transform = new XslCompiledTransform();
                        // XsltSettings(true, true) allows the document() function and embedded
                        // script in the chosen template.
                        transform.Load(template, new XsltSettings(true, true), new XmlUrlResolver());
                        transform.Transform(exportFile.FullName, save.FileName);

                        string targetDirectory = Path.GetDirectoryName(save.FileName);
                        string sourceDirectory = Path.GetDirectoryName(exportFile.FullName);
                        // PNG images next to the export are copied beside the output so that
                        // relative image references still resolve.
                        if (sourceDirectory != targetDirectory) {
                            foreach (string image in Directory.GetFiles(sourceDirectory, "*.png"))
                                File.Copy(image, Path.Combine(targetDirectory, Path.GetFileName(image)), true);
                        }

                        // Opens the output file with the program associated with its type.
                        Process.Start(save.FileName);
                    }
                }
            }
        }

        /// <summary>
        /// Removes every node matching xmlPath whose id attribute is not in filterIds, then writes
        /// the result to ofile. Any failure, including a missing attribute, returns false.
        /// </summary>
        private bool CreateFilteredEntitiesFile(IEnumerable<string> filterIds, FileInfo ifile, FileInfo ofile, string xmlPath, string id)
        {
            // With no resolver, no external resources are loaded while the document is read.
            var document = new XmlDocument { XmlResolver = null };
            try {
                document.Load(ifile.FullName);
                XmlNodeList nodes = document.SelectNodes(xmlPath);
                // The node list is copied so removing nodes does not change the list being
                // enumerated. Example: ids {"2"} with nodes of ID 1, 2 and 3 keeps only 2.
                foreach (XmlNode node in nodes.Cast<XmlNode>().ToList()) {
                    string nodeId = node.Attributes.GetNamedItem(id).InnerText;
                    if (nodeId != null && !filterIds.Contains(nodeId))
                        node.ParentNode.RemoveChild(node);
                }
                document.Save(ofile.FullName);
            } catch {
                return false;
            }
            return true;
        }

        #endregion

        #region Equirectangle Snapshot  Operations

        /// <summary>
        /// Sets up the snapshot branch of the image workflow for a single shot, then seeks to the
        /// current frame so that images flow through it and the file is written.
        /// </summary>
        public virtual void SnapShotEquiRectangular()
        {
            string filename = GenerateSnapShotEquiRectangularName();

            var save = new SaveFileDialog(){
                                               Filter = "Bitmap|*.bmp|JPEG|*.jpeg|PNG|*.png",
                                               FileName = filename
                                           };

            // Cancelling the dialog ends the snapshot with no message.
            if (save.ShowDialog() == DialogResult.OK)
                filename = save.FileName;
            else
                return;

            IWorkFlow wfImageData = ImageDataWorkflow;
            string config = ConfigurationHelper.GetAbsoluteConfigurationPath("EquiRectangularSnapShot.xml");
            bool wfNull = false;
            bool hasConfiguration = false;
            if (wfImageData != null) {
                hasConfiguration = wfImageData.HasConfiguration(config);
            } else {
                wfNull = true;
            }

            //WorkFlow needs SnahsotEquiRect configurationfile;
            if (!wfNull) {
                // Setting up the snapshot branch decides success; its result replaces the earlier
                // HasConfiguration check.
                hasConfiguration = ConfigureSnapShotEquiRectangular(wfImageData, config);
            }

            if (!wfNull) {
                if (hasConfiguration) {
                    var gatestate = new Dictionary<string, string> {
                                                                       { "state", "singleShot" }
                                                                   };
                    // The gate is set to let one frame through, and the save operator gets the
                    // chosen file's name and folder.
                    _workflowImageData.SetOperatorBy<IHasDictionary, IDictionary<string, string>>(gatestate, "ERSNAPSHOT_GateState");
                    var saveParameters = new Dictionary<string, string> {
                                                                            { "imagename", Path.GetFileName(filename) },
                                                                            { "useimagenameonly", "" },
                                                                            { "targetpath", Path.GetDirectoryName(filename) }
                                                                        };
                    _workflowImageData.SetOperatorBy<IHasDictionary, IDictionary<string, string>>(
                        saveParameters,
                        "ERSNAPSHOT_SAVE");

                    //Force a gotoFrame so that images get loaded for the EquiRectangular view operator
                    HandleGotoFrame(GotoFrameModes.CurrentFrame);
                }
            }



            // Shown when there is no workflow or when setup failed.
            if (!hasConfiguration || wfNull) {
                MessageBox.Show("Failed: SnapShot", "ObneNex", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Replaces each character that is invalid in file names with '_'. Example: "a:b" becomes
        /// "a_b".
        /// </summary>
        private static string StripInvalidCharsFromFilename(string result)
        {
            var invalids = Path.GetInvalidFileNameChars();
            var str = new StringBuilder();
            foreach (var c in result) {
                str.Append(invalids.Contains(c) ? '_' : c);
            }
            return str.ToString();
        }

        /// <summary>
        /// Needs a workflow, a camera config, the config file and an annotation layer. If none is
        /// being edited, the layer named "annotation" is put into edit mode.
        /// </summary>
        private bool ConfigureSnapShotEquiRectangular(IWorkFlow wf, string config)
        {
            CameraServerConfiguration csc = CameraServerConfig;
            if (wf == null) {
                Console.WriteLine("WorkFlow was null @ SnapShotEquiRectangular Control");
                return false;
            }
            if (csc == null) {
                Console.WriteLine("CameraServerConfiguration was null @ StreamEquiRectangular Control");
                return false;
            }
            if (File.Exists(config) == false) {
                Console.WriteLine("Config file {0} was not found @ SnapShotEquiRectangular Control", config);
                return false;
            }

            var fileParameters = new Dictionary<string, string> {
                { "icon", "panoramic" },
                { "filename", "panorama.jpg" }
            };

            AnnotationLayer al = _layerManager.EditLayer as AnnotationLayer;
            if (al == null) {
                ILayer l = _layerManager.LayerByName("annotation");
                if (l == null) {
                    MessageBox.Show("No AnnotationLayer was found. Was there an display was opened? Please open a stream/file to take an screenshot", "No annotationlayer", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                // The annotation layer found by name is put into edit mode and its returned layer
                // is used.
                al = _layerManager.Edit(l) as AnnotationLayer;
            }

            try {
                // The snapshot workflow is merged only once; later snapshots reuse it and only
                // refresh its operators.
                if (!wf.HasConfiguration(config))
                    wf.MergeWorkFlow(config);
                wf.SetOperatorBy<IHasCameraServerConfiguration, CameraServerConfiguration>(csc, "ERSNAPSHOT_Convert2equirectangular");

                // The GPS operator receives the workflow's whole configuration dictionary.
                wf.SetOperatorBy<IHasDictionary, IDictionary<string, object>>(wf.GetConfiguration(), "ERSNAPSHOT_GPS");

                wf.SetOperatorBy<IHasAnnotationLayer, AnnotationLayer>(al, "ERSNAPSHOT_WriteAnnotations");
                wf.SetOperatorBy<IHasDictionary, IDictionary<string, string>>(fileParameters, "ERSNAPSHOT_WriteAnnotations");
            }
            catch (Exception ex) {
                Console.WriteLine("Exception occured at SnapShotEquiRectangular msg {0}", ex.ToString());
                return false;
            }


            return true;
        }


        #endregion

        #region Annotation Layer Option Events
        /// <summary>
        /// The lock and flag make sure the export handler is subscribed only once, even when this
        /// is called repeatedly.
        /// </summary>
        public void InitHandleExportLayer(ILayerManagerControl layerManagerControl)
        {
            bool lockTaken = false;
            try {
                // Taking the lock through lockTaken lets the finally block release it only if it
                // was acquired.
                Monitor.Enter(_initHandleExportLayer_Lock, ref lockTaken);
                if (_initHandleExportLayer_Performed)
                    return;
                layerManagerControl.LayerExportClicked += HandleExportLayer;
                _initHandleExportLayer_Performed = true;
            }
            finally {
                if (lockTaken) Monitor.Exit(_initHandleExportLayer_Lock);
            }
        }

        public void HandleExportLayer(object sender, ILayer layer)
        {
            // Layers whose names start with "drone", ignoring case, use the drone exporter.
            if (layer.Name.ToLower().StartsWith("drone")) {
                ExportDroneLayer(layer);
                return;
            }

            ExportLayer(layer);
        }

        /// <summary>
        /// Writes the layer's features in a format the user picks. A null writer means nothing is
        /// written and no message is shown.
        /// </summary>
        private void ExportDroneLayer(ILayer layer)
        {
            var expDialog = new DroneExportDialog();
            expDialog.PopulateMethodComboBox(DroneWriterFactory.SupportedFormats());

            if (expDialog.ShowDialog() == DialogResult.OK) {
                IFeatureReader reader = ReaderProvider.Get(layer);

                if (reader == null) {
                    MessageBox.Show("Could not create feature reader for export");
                    return;
                }

                IDroneLayerIOSettings settings = new DroneLayerIOSettings(layer.AttributeDefinitions);
                settings.Options.Add(Constants.ConnectionString.ToString(), expDialog.OutputFile);

                IDroneWriter writer = DroneWriterFactory.GetWriter(expDialog.SelectedFormat, settings);
                if (writer != null)
                    writer.Write(layer.FeatureCollection.Features);
            }
        }

        /// <summary>
        /// Offers only writers valid for the recording folder. Exporting from the original data
        /// source is offered only when that source is known and the layer is editable.
        /// </summary>
        private void ExportLayer(ILayer layer)
        {
            List<IFeatureWriterFactory> filteredWriterFactories = WriterProvider.WriterFactories.Where(x => x.ValidForRecording(Path.GetDirectoryName(CurrentFile))).ToList();
            ILayerIOSettings layerDetailsSettings = GetOriginalDataSourceSettings(layer);
            var expDialog = new ExportLayerDialog(filteredWriterFactories, layerDetailsSettings != null && layer is IEditLayer);

            expDialog.SetCoordinateSystems(new List<EPSG> { EPSG.WGS84, EPSG.SPHERICAL_MERCATOR });
            if (expDialog.ShowDialog() == DialogResult.OK) {
                try {
                    // The reader comes from the layer itself or from its original data source, as
                    // chosen in the dialog.
                    IFeatureReader reader = expDialog.Source == ExportLayerDialog.ExportSource.ExportedLayer
                                                ? ReaderProvider.Get(layer)
                                                : ReaderProvider.Get(layerDetailsSettings);

                    if (reader == null) {
                        MessageBox.Show("Could not create feature reader for export");
                        return;
                    }

                    var layerIoSettings = new LayerIOSettings(layer.AttributeDefinitions);
                    layerIoSettings.OutputFormat = expDialog.SelectedCoordinateSystem;
                    layerIoSettings.Options.Add(Constants.ConnectionString.ToString(), expDialog.SelectedFileName);
                    layerIoSettings.Options.Add(Constants.FEATURE_CLASS_NAME, layer.Name);
                    layerIoSettings.Options.Add(Constants.PROVIDER, expDialog.SelectedFormat.Name);
                    layerIoSettings.Options.Add(Constants.RecordingDirectory, Path.GetDirectoryName(CurrentFile));

                    // Extra dialog options are added as strings, and null values stay null.
                    foreach (var option in expDialog.Options)
                        layerIoSettings.Options.Add(option.Key, option.Value != null ? option.Value.ToString() : null);

                    IFeatureWriter writer = WriterProvider.Get(layerIoSettings);
                    IProjectionTransformProvider transformProvider = new ProjectionTransformProvider();
                    IEnumerable<IFeatureTransform> transforms = expDialog.FeatureTransforms;
                    var exporter = new Exporter(new ExportRequest(reader, writer, transformProvider, transforms));
                    // Progress is shown for the exporter before it starts; any exception is shown
                    // in a message box.
                    _mediator.VisualProgress(exporter);
                    exporter.Start();
                } catch (CouldNotOverwriteDataSourceException ex) {
                    MessageBox.Show(ex.ToString(), "Datasource overwrite Exception");
                } catch (Exception ex) {
                    MessageBox.Show(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Returns null when the layer manager has no details for this layer.
        /// </summary>
        private ILayerIOSettings GetOriginalDataSourceSettings(ILayer layer)
        {
            var layerDetails = _layerManager.CopyLayerDetails();
            ILayerDetails current = layerDetails.FirstOrDefault(x => x.Layer == layer);
            if (current == null)
                return null;
            return current.Settings;
        }

        #endregion

        #region NMEAPaths

        /// <summary>
        /// Looks for files matching "cam*00000" beside the open recording and adds an NMEA layer
        /// for each one. Every error is ignored, including a missing CurrentFile.
        /// </summary>
        public void AddNMEAPath()
        {
            try {
                var f = new FileInfo(CurrentFile);
                foreach (FileInfo file in f.Directory.GetFiles("cam*00000")) {
                    FindNMEAPath(file);
                }
            } catch {}
        }

        /// <summary>
        /// Turns each grabbed GPS reading into layer data with its grab time, tagged with the id
        /// the reader returns.
        /// </summary>
        private void FindNMEAPath(FileInfo file)
        {
            try {
                if (file.Exists) {
                    Pair<string, IList<Pair<DateTime, GpsReading>>> gps = GrabberFileReader.ReadGpsReading(file);
                    var nmeaLayerData =
                        gps.Second.Select(x => new NMEALayerData() { GpsReading = x.Second, GrabbedTime = x.First, Id = gps.First }).ToList();
                    CreateNMEALayer(nmeaLayerData);
                }
            } catch
            {
            }
        }

        /// <summary>
        /// An empty list gets "NMEA " plus the current time as its id. The map is centred or zoomed
        /// exactly as for the travel path, and errors are ignored.
        /// </summary>
        private void CreateNMEALayer(IList<NMEALayerData> data)
        {
            try {
                string id = data.Count == 0
                                ? "NMEA " + DateTime.Now
                                : data.First().Id;
                var nmeaLayer = new NMEALayer(id, data);

                _layerManager.Replace(nmeaLayer);

                Envelope ext = nmeaLayer.FeatureCollection.Extent;
                if (ext.MaxX == ext.MinX && ext.MaxY == ext.MinY) {
                    var p = new NetTopologySuite.Geometries.Point(ext.Centre.X, ext.Centre.Y);
                    _map.Center = p;
                } else {
                    _map.Extent = nmeaLayer.FeatureCollection.Extent;
                }
            } catch {}
        }

        /// <summary>
        /// Shows the first clicked feature's geometry and then one "name value" line per attribute.
        /// </summary>
        public void NMEAPointClicked(ILayerRenderer layerrenderer, List<Feature> features)
        {
            if (features.Count > 0) {
                Feature f = features.First();
                string result = "Geometry " + f.Geometry + Environment.NewLine;
                foreach (string s in f.Attributes.GetNames()) {
                    result += s + " " + f.Attributes[s] + Environment.NewLine;
                }
                MessageBox.Show(result);
            }
        }

        /// <summary>
        /// Looks up the layer named in the NMEA record; the result is not used and lookup errors
        /// are ignored.
        /// </summary>
        public void CurrentNMEA(SerializebleNMEA nmea)
        {
            try {
                _layerManager.LayerByName(nmea.NMEAID);
            } catch (Exception) {}
        }

        #endregion

        #region Setting Snapshot vars


        /// <summary>
        /// Example: lat 52.1 and lon 4.3 give "Panoramic-52.1_4.3-" plus the stamp plus ".bmp".
        /// Invariant culture keeps the decimal point, and the '/', ':' and space in the stamp
        /// become '_'.
        /// </summary>
        public virtual string GenerateSnapShotEquiRectangularName()
        {
            string filename;
            if (LastGPSPosition != null) {
                filename = string.Format(CultureInfo.InvariantCulture, "Panoramic-{0}_{1}-{2}.bmp", LastGPSPosition.lattitude,
                                          LastGPSPosition.longtitude, LastGPSPosition.stamp);
            } else {
                filename = string.Format(CultureInfo.InvariantCulture, "Panoramic-{0}.bmp", DateTime.Now);
            }
            // Invalid filename characters and spaces become underscores.
            return StripInvalidCharsFromFilename(filename).Replace(' ', '_');
        }

        #endregion

        /// <summary>
        /// The recorder is shown when switched on; switching off only clears the flag.
        /// </summary>
        public void SetRecorderStatus(bool enable)
        {
            if (log.IsDebugEnabled) log.Debug("SetRecorderStatus");
            RecorderActive = enable;
            if (enable)
                ShowRecorder();
        }

        /// <summary>
        /// Shows the recorder when the recorder is switched on; the main window's controller does it.
        /// </summary>
        protected virtual void ShowRecorder()
        {
        }

        /// <summary>
        /// Sets the snapshot gate to "closed" so no more frames reach the snapshot branch.
        /// </summary>
        private void DisableEquirectangleOperationInWorkFlow(string config)
        {
            var closeParameters = new Dictionary<string, string> {
                                                                     { "state", "closed" }
                                                                 };
            _workflowImageData.SetOperatorBy<IHasDictionary, IDictionary<string, string>>(closeParameters, "ERSNAPSHOT_GateState");
        }

        /// <summary>
        /// Merges the snapshot workflow if needed and gives the save and annotation operators the
        /// edit layer. The gate is left open for continuous capture or set to a single shot.
        /// </summary>
        private void AddEquirectangleOperation2WorkFlow(string destinationPath, string config, bool singleShot)
        {
            if (_workflowImageData == null)
                return;

            if (!_workflowImageData.HasConfiguration(_equirectangleOperationWorkFlow)) {
                _workflowImageData.MergeWorkFlow(config);
                _workflowImageData.SetOperatorBy<IHasCameraServerConfiguration, CameraServerConfiguration>(_cameraServerConfiguration);
                _workflowImageData.SetOperatorBy<IHasDictionary, IDictionary<string, object>>(_workflowImageData.GetConfiguration(), "ERSNAPSHOT_GPS");
            }

            var saveParameters = new Dictionary<string, object>();
            var editlayer = _layerManager.EditLayer;

            // When the edit layer is not an annotation layer, the layer named "annotation" is put
            // into edit mode if it exists.
            if (!(editlayer is AnnotationLayer)) {
                ILayer annotationlayer = _layerManager.LayerByName("annotation");
                if (annotationlayer != null)
                    editlayer = _layerManager.Edit(annotationlayer) as IEditLayer;
            }

            // Without an edit layer the operators receive an empty dictionary.
            if (editlayer != null) {
                saveParameters.Add("editlayer", editlayer);
                saveParameters.Add("title", "TITLE");
            }

            _workflowImageData.SetOperatorBy<IHasDictionary, IDictionary<string, object>>(saveParameters, "ERSNAPSHOT_SaveLordeTec2Disk");
            _workflowImageData.SetOperatorBy<IHasDictionary, IDictionary<string, object>>(saveParameters, "ERSNAPSHOT_WriteAnnotations");

            var gatestate = new Dictionary<string, string> {
                                                               { "state", singleShot ? "singleShot" : "open" }
                                                           };
            _workflowImageData.SetOperatorBy<IHasDictionary, IDictionary<string, string>>(gatestate, "ERSNAPSHOT_GateState");
        }

        /// <summary>
        /// Chooses the storage backend from the file name or extension; order matters, since the
        /// substring checks such as ".hif", ".hrs" and ".hsf" run before or after the extension
        /// checks. A .pgr file without the PGR license module returns without opening anything.
        /// </summary>
        private void ConfigureStorage(string file)
        {
            bool canOpenRecording = false;
            if (_storageClient == null)
                return;

            // A substring test on the whole path. Example: "rec/index.hrs" opens a local Legacy
            // reader on the folder "rec".
            if (file.Contains(".hif") || file.Contains(".hrs")) {
                ReconfigureStorage(false);
                canOpenRecording = _storageClient.OpenRecording(Path.GetDirectoryName(file));
                _live = false;
            } else if (IsFileFromProtobufRecording(file)) {
                ReconfigureStorage(false, RecordingType.Protobuf);
                canOpenRecording = _storageClient.OpenRecording(Path.GetDirectoryName(file));
                _live = false;
            } else if (Path.GetExtension(file).Equals(".pgr", StringComparison.OrdinalIgnoreCase)) {
                if (License != null && License.HasModule("Telviren.MoviePlayer.PGR")) {
                    ReconfigureStorage(false, RecordingType.Pgr);
                    canOpenRecording = _storageClient.OpenRecording(file);
                    _live = false;
                } else {
                    MessageBox.Show("You need to obtain a license with the PGR playback module in order to play Ladybug PGR files.");
                    return;
                }
            } else if (Path.GetExtension(file).Equals(".mdb", StringComparison.OrdinalIgnoreCase)) {
                ReconfigureStorage(false, RecordingType.Mdb);
                canOpenRecording = _storageClient.OpenRecording(file);
                // An MDB that fails to open returns here, without the failure report shown for
                // other types.
                if (!canOpenRecording) {
                    return;
                }
                _live = false;
            } else if (IsFrameWithImages(file)) {
                ReconfigureStorage(false, RecordingType.FramesImageDir);
                canOpenRecording = _storageClient.OpenRecording(Path.GetDirectoryName(file));
                _live = false;
            } else if (file.Contains(".hsf")) {
                canOpenRecording = true;
                LAST_LIVE = false;
                _live = true;
                ReconfigureStorage(true);
                if (_storageClient is StorageServerClient && !_storageClient.ConnectionIsClosed()) {
                    _storageClient.ResetStorage();

                    CameraServerConfiguration cam = CameraServerConfiguration.CreateFromFile(file);
                    _storageClient.SetCameraServerConfig(cam);
                    _storageClient.OpenLiveStream();
                }
                Display.EnablePlayControlButtons(false);
            }

            // Shows the report built from inspecting the file's folder.
            if (!canOpenRecording) {
                MessageBox.Show(InspectOpeningFailure.Inspect(new DirectoryInfo(Path.GetDirectoryName(file))));
            }
        }


        /// <summary>
        /// Example: "frames_01.xml" matches, while ".XML" does not, because the extension test is
        /// case-sensitive.
        /// </summary>
        bool IsFrameWithImages(string path)
        {
            var fi = new FileInfo(path);
            return fi.Name.StartsWith("frames") && fi.Extension == ".xml";
        }

        /// <summary>
        /// An existing .idx file needs a same-named .DAT beside it, and a .DAT needs a .IDX.
        /// Example: "a.idx" counts when "a.DAT" exists.
        /// </summary>
        bool IsFileFromProtobufRecording(string path)
        {
            var fileInfo = new FileInfo(path);
            if (fileInfo.Exists) {
                if (fileInfo.Extension.ToUpperInvariant() == ".IDX") {
                    return File.Exists(Path.Combine(fileInfo.Directory.FullName, Path.GetFileNameWithoutExtension(fileInfo.Name) + ".DAT"));
                }
                if (fileInfo.Extension.ToUpperInvariant() == ".DAT") {
                    return File.Exists(Path.Combine(fileInfo.Directory.FullName, Path.GetFileNameWithoutExtension(fileInfo.Name) + ".IDX"));
                }
            }
            return false;
        }
 

        private void ReconfigureStorage(bool useStorageServer)
        {
            ReconfigureStorage(useStorageServer, RecordingType.Legacy);
        }
        
        /// <summary>
        /// Storage is rebuilt only when the server mode or recording type changes. Otherwise the
        /// existing client and its event subscriptions are reused.
        /// </summary>
        private void ReconfigureStorage(bool useStorageServer, RecordingType recordingType)
        {
            if ((_useStorageServer != useStorageServer) || (_recordingType != recordingType)) {
                UnloadStorage();
                _useStorageServer = useStorageServer;
                _recordingType = recordingType;
                InitStorage(recordingType);
            }
        }

        public void SetCrossLayerDisplayRenderer(bool enable)
        {

        }

        /// <summary>
        /// Assumes a storage client exists; the client is closed and dropped so InitStorage builds
        /// a new one.
        /// </summary>
        private void UnloadStorage()
        {
            _storageClient.Close();
            _storageClient = null;
        }

        #endregion

        #region Events from storageclient

        public void HandleMark(object mark)
        {
        }

        /// <summary>
        /// Logs a warning and shows the error's message in a box titled "Storage error".
        /// </summary>
        public static void ShowStorageError(object o)
        {
            StorageError error = o as StorageError;
            if (log.IsWarnEnabled) log.Warn("Storage error:" + error.message);
            MessageBox.Show(error.message, "Storage error");
        }
        #endregion Events from storageclient

        #region Interface toolHandler methods

        /// <summary>
        /// Other object types are ignored. A GPS record is stored as the last position, which also
        /// updates the position provider, and applied with azimuth 0 and FOV scale 1.
        /// </summary>
        public virtual void SetGPSInfo(object o)
        {
            if (o is SerializebleGPSInfo) {
                SerializebleGPSInfo info = o as SerializebleGPSInfo;
                LastGPSPosition = info;

                SetGPSInfo(info, 0, 1);
            }
        }

        /// <summary>
        /// Applies one GPS record: it updates the status strip, moves the frame indices and the
        /// slider, sends a MapLocation to the GPS workflow and then notifies subscribers.
        /// </summary>
        protected void SetGPSInfo(SerializebleGPSInfo sgi, double azimuth, double fovScale)
        {
            if (_workflowGPSData == null)
                return;

            if (sgi == null)
                return;

            var roll = sgi.roll;
            var pitch = sgi.pitch;
            var heading = sgi.heading;
            Display.UpdateStatusStrip(sgi.lattitude, sgi.longtitude, sgi.altitude,
                                            sgi.stamp, sgi.index, sgi.NMEA, roll, pitch,
                                            heading, Errors);
            // The old index is saved before it is overwritten; HandleFrame compares the two to
            // choose the skip direction.
            PreviousFrameIndex = CurrentFrameIndex;
            CurrentFrameIndex = sgi.index;
            CurrentTimeStamp = sgi.time;
            Display.SetVideoIndex(CurrentFrameIndex);
            var ml = new MapLocation(sgi.longtitude, sgi.lattitude, sgi.altitude, sgi.heading, azimuth, fovScale);
            _workflowGPSData.Insert(new Packet(ml, Packet.DISPOSE_TYPE.DISPOSABLE, "MapLocation"));

            if (_setGPSInfoEvent != null) {
                _setGPSInfoEvent(sgi);
            }
        }

        public void ShowAxis(bool showAxis)
        {


        }

        /// <summary>
        /// Sets the indicator flag directly on the display; a display must already be set.
        /// </summary>
        public void ShowCameraIndicator(bool showCameraIndicator)
        {
            _display.ShowCameraIndicator = showCameraIndicator;
        }
        #endregion

        #region User Defined List of Cameras

        public void SetUserDefinedAckList(bool useAckList)
        {


        }

        /// <summary>
        /// Returns the field itself, not a copy, so later clears are visible to the caller.
        /// </summary>
        public List<int> GetAckListOfLastReceivedFrame()
        {
            return _lastReceivedCAMIDs;
        }

        /// <summary>
        /// Visible cameras of the main view, plus the thumbnail view's while multi-view is active.
        /// Ids can appear twice.
        /// </summary>
        public virtual List<int> GetAckList()
        {
            if (log.IsDebugEnabled) log.Debug("GetAckList");
            List<int> canAckIDs = new List<int>();
            ICanDetermineVisibleCamIDs detectVisibleCamIDs = Display.View as ICanDetermineVisibleCamIDs;

            if (detectVisibleCamIDs != null) {
                canAckIDs = new List<int>(detectVisibleCamIDs.GetVisibleCamIDs());
            }
            if (MultiViewActive) {
                detectVisibleCamIDs = _thumbnailDisplay;
                if (detectVisibleCamIDs != null) {
                    canAckIDs.AddRange(detectVisibleCamIDs.GetVisibleCamIDs());
                }
            }
            return canAckIDs;
        }

        /// <summary>
        /// Acknowledges every stream index in the camera config so storage will deliver the next
        /// frame. Does nothing before a config is known.
        /// </summary>
        public void AckAllCamerasInConfiguration()
        {

            var canAckIDs = new List<int>();

            if (_cameraServerConfiguration!= null) {
                // Servers without a window configuration add no ids. Example: servers with windows
                // 0, 1 and 2 acknowledge [0, 1, 2].
                var cc = _cameraServerConfiguration.CameraServers
                    .SelectMany(cs => cs.CameraWindowConfiguration != null ? cs.CameraWindowConfiguration.CameraWindows : new List<CameraWindow>()).ToList();

                foreach (var cw in cc) {
                    canAckIDs.Add(cw.StreamIndex);

                }
                _storageClient.AcknowledgeCameraImage(canAckIDs);
            }
        }

        #endregion

        #region Unpack protocol implementation

        /// <summary>
        /// Only logs; the value is not stored.
        /// </summary>
        public void Set<T>(T obj)
        {
            if (log.IsDebugEnabled) log.Debug("Set<T>");
        }

        public void SetVoidCallbackResult(IPacket p)
        {
            if (log.IsDebugEnabled) log.Debug("SetVoidCallbackResult");
            // The acknowledger's unlock packet means all images of the frame have been processed.
            if ("Acknowledger UNLOCK".Equals(p.DataType())) {
                ImagesAreAcked();
            }
        }

        /// <summary>
        /// A blend width change only redraws the display.
        /// </summary>
        public void BlendWidthChanged(int blendWidth, IEnumerable<CameraWindow> cameraWindows)
        {
            Display.RefreshDisplay();
        }

        /// <summary>
        ///   Called when images are acked, can be
        ///   used to clean up stuff if needed.. e.g for recording
        ///   After all images are rendered and process
        /// </summary>
        public virtual void ImagesAreAcked()
        {
            if (log.IsDebugEnabled) log.Debug("ImagesAreAcked");
        }
        #endregion

        /// <summary>
        /// Disposes the image workflow only; UnLoad is what stops both workflows and closes
        /// storage.
        /// </summary>
        public void Dispose()
        {
            ((IDisposable)_workflowImageData).Dispose();
        }

        #region Startup settings

        /// <summary>
        /// Applies startup settings in order: open the server settings file, send a GPS sensor
        /// config to a server client, set the recording path in server mode, then open the startup
        /// stream. Any exception is logged and shown.
        /// </summary>
        public void LoadStartupSettings(object o, EventArgs args)
        {
            if (log.IsDebugEnabled) log.Debug("LoadStartupSettings");
            try {
                if (_startupSettings != null) {
                    if (_startupSettings.UseStartupSettingsFiles && !string.IsNullOrEmpty(_startupSettings.ServerSettingsFile))
                        OpenFile(_startupSettings.ServerSettingsFile);

                    if (!string.IsNullOrEmpty(_startupSettings.GPSPort)) {
                        var sensorServerConfiguration = new SensorServerConfiguration();
                        var sensorServer = new SensorServer("Gps");
                        var sensorConfiguration = new SensorConfiguration();
                        sensorConfiguration.Description = "GPS device";
                        // The sensor name is the description followed by " on " and the host name.
                        sensorConfiguration.Name = sensorConfiguration.Description + " on " + Dns.GetHostName();
                        sensorConfiguration.Port = _startupSettings.GPSPort;
                        sensorConfiguration.Data = _startupSettings.BaudRate.ToString();
                        sensorServer.Sensors.Add(sensorConfiguration);
                        sensorServerConfiguration.SensorServers.Add(sensorServer);

                        var serverClient = _storageClient as StorageServerClient;
                        if (serverClient != null)
                            serverClient.SetSensorServerConfig(sensorServerConfiguration);
                    }

                    if (_useStorageServer && !string.IsNullOrEmpty(_startupSettings.RecordingPath) && _storageClient != null)
                        _storageClient.SetRecordingPath(_startupSettings.RecordingPath);

                    if (_startupSettings.UseStartupStreaming) {
                        IPAddress address;
                        // An address that does not parse as an IP address falls back to the local
                        // loopback address.
                        if (IPAddress.TryParse(_startupSettings.StreamServerAddress, out address))
                            OpenStream(_startupSettings.StreamServerAddress);
                        else
                            OpenStream("127.0.0.1");
                    }
                }
            } catch (Exception ex) {
                if (log.IsWarnEnabled) log.Warn("LoadCustom3DStartupSettings:" + ex.Message, ex);
                MessageBox.Show("Error loading custom 3D startup:" + ex);
            }
        }

        public void SaveStartupSettings(StartupSettings startupSettings)
        {
            // The new settings are stored only if settings were loaded and a file name is known.
            if (_startupSettings != null && !string.IsNullOrEmpty(_startupSettingsFileName)) {
                _startupSettings = startupSettings;
                StartupSettings.Save(_startupSettingsFileName, startupSettings);
            }
        }

        #endregion

        /// <summary>
        /// Hands the configuration to the storage client to save.
        /// </summary>
        public void SaveCameraWindowConfiguration(CameraServerConfiguration cfg)
        {
            _storageClient.SaveCameraConfig(cfg);
        }

        /// <summary>
        /// Needs both a loaded location table and a local reader client; otherwise nothing happens.
        /// </summary>
        public void GenerateFramesDatabase()
        {
            var readerClient = _storageClient as StorageReaderClient;
            if (_locationTable != null && readerClient != null)
                readerClient.CreateFramesDatabase();
        }

        /// <summary>
        /// A camera order change only redraws the display.
        /// </summary>
        public void CameraOrderChanged(List<CameraWindow> cameraWindows)
        {
            Display.RefreshDisplay();
        }
        #region JPEG conversion flags

        public void SetJpegDecodingSettings(int scaleFactor, bool onePass, bool doSmoothen)
        {
            _jpegScaleFactor = scaleFactor;
            _jpegOnepass = onePass;
            _jpegDosmoothen = doSmoothen;
        }

        #endregion



        #region Virtual Cam Creation

        public void CreateVirtualCam()
        {
        }

        #endregion

        #region Wf

        /// <summary>
        /// Supplies the visible camera ids from GetAckList as a packet typed "List&lt;int&gt;" when
        /// the workflow asks this view.
        /// </summary>
        public IPacket GetWorkFlowResult()
        {
            if (log.IsDebugEnabled) log.Debug("GetWorkFlowResult");
            return new Packet(GetAckList(), Packet.DISPOSE_TYPE.DISPOSABLE, "List<int>");
        }

        #endregion

        #region RecorderStuff
        /// <summary>
        /// Reloads the current frame only while stopped or paused, so playback is not interrupted.
        /// </summary>
        protected void GetCurrentFrame()
        {
            if (log.IsDebugEnabled) log.Debug("GetCurrentFrame");
            if (_curentPlayMode == PlayMode.Stopped || _curentPlayMode == PlayMode.Paused) {
                HandleGotoFrame(GotoFrameModes.CurrentFrame);
            }
        }


        /// <summary>
        /// The number is a row index in the location table; out-of-range values are ignored.
        /// </summary>
        public void GotoFrame(int frameNr)
        {
            if (log.IsDebugEnabled) log.Debug("GotoFrame");
            GotoIndexedFrame(frameNr);
        }


        #endregion

        #region  Compass directions

        /// <summary>
        /// Marshals to the UI thread. Errors raised while switching thread are ignored.
        /// </summary>
        public void SetViewDirection(double angle)
        {
            if (MainForm.InvokeRequired) {
                try {
                    // Calls itself again on the UI thread, where the else branch runs.
                    MainForm.Invoke((Action<double>)SetViewDirection, new object[] { angle });
                } catch { } //Ignore errors in switching feature
            } else {
                var canSetViewDirection = _display.View as ICanSetViewDirection;
                if (canSetViewDirection != null) {
                    canSetViewDirection.SetViewDirection(angle, 0);
                    _display.RefreshDisplay();
                }
            }

        }

        /// <summary>
        /// Returns null when the display cannot capture the screen.
        /// </summary>
        public Bitmap CaptureScreen()
        {
            if (log.IsDebugEnabled) log.Debug("CaptureScreenEvent");
            var capture = _display as ISupportCaptureScreen;
            if (capture != null) {
                return capture.CaptureScreen();
            }
            return null;

        }

        #endregion

        #region Goto Functions

        /// <summary>
        /// Goes to the frame nearest the feature and turns the view toward it. The angle is heading
        /// minus azimuth, normalised to [0, 360). Example: heading 30, azimuth 350 gives 40.
        /// </summary>
        public void GotoFeature(Feature feature)
        {
            Calculations.GisPoint point = Calculations.GetPoint(feature.Geometry);

            // The row index becomes each point's Tag, so the nearest point identifies its frame.
            List<Calculations.GisPoint> points = _locationTable.Select((x, index) => new Calculations.GisPoint { Lon = x.Longtitude, Lat = x.Lattitude, Alt = x.Altitude, Tag = index}).ToList();
            Calculations.GisPoint nearest = Calculations.GetNearest(point, points);

            if (nearest != null) {
                GotoFrame((int) nearest.Tag);
                // The heading comes from the same row that was sought to.
                double frameHeading = _locationTable[(int) nearest.Tag].Heading;
                double azimuth = Calculations.GetAzimuth(nearest, point);

                double lookAtangle = (frameHeading - azimuth + 360) % 360;
                SetViewDirection(lookAtangle);
            }
        }

        /// <summary>
        /// Returns 0 and leaves the view unchanged when no frame has the given id; otherwise it
        /// turns the view as GotoFeature does.
        /// </summary>
        public double LookAtFeature(Guid fromFrameId, NetTopologySuite.Features.Feature feature)
        {
            var startFrame = _locationTable.FirstOrDefault(x => x.GUID == fromFrameId);

            double lookAtangle = 0d;
            if (startFrame != null)
            {
                var frameHeading = startFrame.Heading;
                var currentFrame = new Calculations.GisPoint() { Lat = startFrame.Lattitude, Lon = startFrame.Longtitude, Alt = startFrame.Altitude } ;
                var point = Calculations.GetPoint(feature.Geometry);
                var azimuth = Calculations.GetAzimuth(currentFrame, point);

                lookAtangle = (frameHeading - azimuth + 360) % 360;
                SetViewDirection(lookAtangle);
            }
            return lookAtangle;

        }

        /// <summary>
        /// Returns the index of the nearest frame, or 0 when there are no rows. With equal
        /// distances the later index wins.
        /// </summary>
        public int Frame(double longitude, double latitude)
        {
            var locationRows = _locationTable.Rows.Cast<FramesDataSet.LocationRow>().ToList();
            var distances = locationRows.Select(x => Calculations.GetDistance(latitude, longitude, x.Lattitude, x.Longtitude)).ToList();

            if (distances.Count() > 0)
                return Enumerable.Range(0, distances.Count()).Aggregate((a,b) => (distances[a]) < (distances[b]) ? a : b);

            return 0;
        }

        /// <summary>
        /// Finds a frame by exact lat/lon string match and uses the stamp to choose between several
        /// matches; if nothing matches, the stamp alone is used. The map is centred on the point
        /// even when no frame is found.
        /// </summary>
        public void GotoFrame(IPoint point, DateTime stamp)
        {
            if (log.IsDebugEnabled) log.Debug("GotoFrame stamp:" + stamp.ToLongTimeString());
            string selected = "Lattitude = '" + point.Y + "' AND Longtitude = '" + point.X + "'";
            var locationRows = (FramesDataSet.LocationRow[])_locationTable.Select(selected);
            FramesDataSet.LocationRow match = null;
            if (locationRows.Length == 0) {
                match = _locationTable.FirstOrDefault(lr => lr.Stamp.Equals(stamp));
                if (match != null) {
                    if (log.IsInfoEnabled) log.Info("Found Location, only using Stamp");
                } else {
                    if (log.IsInfoEnabled) log.Info("GotoFrame; Could not find Location, using lon, lat");
                }
            } else if (locationRows.Length == 1) {
                match = locationRows[0];
                if (log.IsInfoEnabled) log.Info("Found Location, only using lon lat");
            } else {
                var stamped = locationRows.FirstOrDefault(lr => lr.Stamp.Equals(stamp));
                if (stamped != null) {
                    if (log.IsInfoEnabled) log.Info("Found Location, only using lon, lat and Stamp");
                    match = stamped;
                } else {
                    // With several position matches and no matching stamp, the first match is
                    // used.
                    match = locationRows[0];
                }
            }
            if (match != null) {
                AckAllCamerasInConfiguration();
                _storageClient.GotoFrame(match.GUID);
            }
            // Centring on the point happens even when no frame was found.
            _map.Center = point;
        }


        /// <summary>
        /// The dialog supplies an index; GotoIndexedFrame ignores indices outside the table.
        /// </summary>
        public virtual void display_GotoFrameEvent()
        {
            if (log.IsDebugEnabled) log.Debug("display_GotoFrameEvent");
            int index;
            if (Core.Utils.GenericHelpForms.GotoFrame.GotoFrameNr(out index)) {
                GotoIndexedFrame(index);
            }
        }

        /// <summary>
        /// Stepping forward stops at the last row. Absolute seeks pause playback and acknowledge
        /// all cameras first, and they only seek when SkipOnError is set.
        /// </summary>
        private void HandleGotoFrame(GotoFrameModes gfm)
        {
            switch (gfm) {
                case GotoFrameModes.NextFrame:
                    // Example: with 100 rows, index 98 steps to 99, and at 99 nothing is sent.
                    if (CurrentFrameIndex + 1 < _locationTable.Rows.Count) {
                        _storageClient.GotoFrame(gfm);
                    }
                    break;
                case GotoFrameModes.PreviousFrame:
                    // Only a negative index blocks stepping back; at index 0 the request still
                    // goes to storage.
                    if (CurrentFrameIndex >= 0) {
                        _storageClient.GotoFrame(gfm);
                    }
                    break;
                case GotoFrameModes.FirstFrame:
                case GotoFrameModes.LastFrame:
                case GotoFrameModes.CurrentFrame:
                    // Absolute seeks pause playback and acknowledge every camera before the seek
                    // is sent.
                    _storageClient.PausePlaying();
                    AckAllCamerasInConfiguration();

                    if (SkipOnError)
                        _storageClient.GotoFrame(gfm);
                    break;
            }
        }

        #endregion

        #region Colormap GUI

        /// <summary>
        /// Raises ColorMapWindowToggled with the caller's sender and arguments when anyone is
        /// subscribed.
        /// </summary>
        protected void OnColorMapWindowToggled(object sender, WindowToggledEventArgs args)
        {
            if (ColorMapWindowToggled != null)
                ColorMapWindowToggled(sender, args);
        }

        #endregion

        #region ImmersiveView window handler

        /// <summary>
        /// Raises ImmersiveViewWindowToggled with the caller's sender and arguments when anyone is
        /// subscribed.
        /// </summary>
        protected void OnImmersiveViewWindowToggled(object sender, WindowToggledEventArgs args)
        {
            if (ImmersiveViewWindowToggled != null)
                ImmersiveViewWindowToggled(sender, args);
        }

        #endregion

        /// <summary>
        /// The trash toggle handler is subscribed only once, guarded the same way as the export
        /// handler.
        /// </summary>
        public void InitHandleTrashAndRestore(ILayerManagerControl layerManagerControl)
        {
            bool lockTaken = false;
            try {
                Monitor.Enter(_initHandleTrashAndRestore_Lock, ref lockTaken);
                if (_initHandleTrashAndRestore_Performed)
                    return;
                layerManagerControl.ToggleTrashLayersClicked += layerManagerControl_ToggleTrashLayersClicked;
                _initHandleTrashAndRestore_Performed = true;
            }
            finally {
                if (lockTaken) Monitor.Exit(_initHandleTrashAndRestore_Lock);
            }
        }

        /// <summary>
        /// Forwards the layer manager's toggle click to ToggleTrash.
        /// </summary>
        void layerManagerControl_ToggleTrashLayersClicked(object sender)
        {
            ToggleTrash();
        }

        /// <summary>
        /// Undo works on the selected layer if it is a trash layer; otherwise exactly one trash
        /// layer must be observing that layer.
        /// </summary>
        public void TryUndoDelete()
        {
            var selectedLayer = _mediator.LayerManager.Selected;
            if (selectedLayer is ITrashProviderLayer) {
                ((ITrashProviderLayer)selectedLayer).UndoLastInsert();
            } else {
                List<ITrashProviderLayer> trashLayers =
                _mediator.LayerManager.CopyLayers()
                         .OfType<ITrashProviderLayer>()
                         .Where(x => x.IsObserving(selectedLayer))
                         .ToList();
                if (trashLayers.Any()) {
                    if (trashLayers.Count() == 1) {
                        var trash = trashLayers[0];
                        trash.UndoLastInsert();
                    } else {
                        // With more than one observing trash layer, nothing is undone and an error
                        // is shown.
                        MessageBox.Show("Un Expected error occured.");
                    }


                } else {
                    MessageBox.Show("This Layer has no associated trash-layer.");
                }
            }
        }

        /// <summary>
        /// All trash layers take the opposite of the first layer's hidden state, so layers that
        /// disagree are brought into line.
        /// </summary>
        public void ToggleTrash()
        {
            List<ITrashProviderLayer> trashLayers =
                _mediator.LayerManager.CopyLayers().OfType<ITrashProviderLayer>().ToList();
            // Example: if the first trash layer is hidden, every trash layer is shown, including
            // one that was already shown.
            if (trashLayers.Any()) {
                bool toggle = !trashLayers[0].Hidden;
                foreach (var layer in trashLayers) {
                    layer.SetHidden(toggle);
                    using (var renderers = _mediator.LayerRendererManager.Get(layer)) {
                        // Renderer visibility is the inverse of the hidden flag; the renderer
                        // handle from Get is disposed after use.
                        new List<IRenderer>(renderers.Renderers).ForEach(x => x.Visible = !toggle);
                    }

                    layer.Invalidate();
                }
                // The layer manager control is refreshed once, after all trash layers change.
                _mediator.LayerManagerControl.Refresh(_mediator.LayerManager);
            }
        }

        #region Data

        /// <summary>
        /// Exposes the live table, not a copy, so callers see later replacements only by reading
        /// the property again.
        /// </summary>
        public FramesDataSet.LocationDataTable LocationTable
        {
            get { return _locationTable; }
        }

        public Telviren.Licensing.License License { get; private set; }

        public IToolsManager ToolsManager { get; private set; }

        public INavigationManager NavigationManager { get; private set; }

        public IPositionProvider PositionProvider { get; private set; }

        /// <summary>
        /// Set by subclasses; RefreshVisualizers and UnLoad read it.
        /// </summary>
        public IVisualizersManager VisualizersManager { get; protected set; }

        public IMediator Mediator { get { return _mediator; } }
        #endregion

        /// <summary>
        /// Unknown is the default value, and ConstructStorageReaderClient throws for it.
        /// </summary>
        private enum RecordingType
        {
            Unknown = 0,
            Legacy = 1,
            Protobuf = 2,
            Pgr = 3,
            Mdb = 4,
            FramesImageDir = 5
        }
    }
}
