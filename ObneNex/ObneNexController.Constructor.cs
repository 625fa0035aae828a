/*
 * Wires the main controller to the services it receives. After the base class has taken the shared
 * services, it stores the rest and hands the panorama display's and the map's layer renderer
 * providers to the renderer manager. It then hooks every provider, the layer manager, the main
 * window, the display, the map and the other services to handler methods of this class. Last, it
 * builds the cursor, axis and annotation renderers and the tool bars. All of this runs once per
 * controller; the handlers run later, when the window, the layers or the views raise their events.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Core.Controllers.AlsaLia;
using Core.Layers.Interfaces;
using Core.Models;
using Core.Models.Types;
using Core.Utils.GenericHelpForms;
using Core.Utils.Sessions;
using Core.Utils.UserControls;
using Core.Views.Interfaces;
using Core.Views.OpenGL;
using Core.Views.OpenGL.LayerRenderers;
using Core.Visualizers.Interfaces;
using ObneNex.Interfaces;
using ObneNex.Interfaces.Tools;
using ObneNex.Providers;
using Telviren.Licensing;
using WorkFlow.Interfaces;

namespace ObneNex
{
    using IMap = ObneNex.Interfaces.IMap;

    public partial class ObneNexController : AlsaLia, IObneNexController
    {
        /// <summary>
        /// Builds the controller with the services of the program's kernel: it makes the main
        /// window, hands the window's menus, the display's buttons, the map's clicks and the layer
        /// events to their handlers, registers the view and the map with the layer renderers, and
        /// builds the tool bars. A null licence leaves the licensed menus off.
        /// </summary>
        public ObneNexController(License license, Mediator mediator, IEditLayerManager layerManager,
            IFeatureSelectionManager selectionManager, IToolsManager toolsManager, ILayerRendererManager rendererManager,
            IPositionProvider positionProvider, INavigationManager navigationManager, IWorkflowServiceProvider wfServiceProvider,
            IGLInitializer glInitializer, ILadybugContextProvider ladybugContextProvider, ObneNexDisplay display, IMap map,
            IVisualizersManager visualizersManager, IKeyboardManager keyboardManager, IMeasurementManager measurementManager,
            IAutoFillMethodManager autoFillManager, IInMeterOptionsProvider inmeterOptionsProvider,
            IScreenToWorldTransformationManager screenToWorldTransformationManager,
            IFeatureAttributesFormManager attributesFormManager, IToolBarsManager toolBarsManager,
            ScreenCaptureProvider screenCaptureProvider, ITelvirenProjectTool telvirenProjectTool)
            : base(license, mediator, layerManager, selectionManager, toolsManager, rendererManager, positionProvider,
                navigationManager, display, wfServiceProvider, glInitializer, ladybugContextProvider)
        {
            // The display is kept in this field and also assigned to Display below; both refer to
            // the same object.
            _display = display;
            _inmeterOptionsProvider = inmeterOptionsProvider;
            // Maps each camera window to its external render window; it starts empty.
            _externalRenderWindows = new Dictionary<CameraWindow, ExternalRenderWindow>();
            _random = new Random();
            _inmeterSettings = new InMeterSettings();
            _glFeatureLayerRenderers = new List<GLFeatureLayerRenderer>();
            // The axis check box and the in-meter panel area are created empty here, before any of
            // the set-up calls at the end of the constructor run.
            _cbShowAxis = new CheckBox();
            _cpaInmeter = new CollapsiblePanelArea();
            _cachedCameraServerConfiguration = new CachedCameraServerConfiguration();
            VisualizersManager = visualizersManager;
            ScreenToWorldTransformationManager = screenToWorldTransformationManager;
            AttributesFormManager = attributesFormManager;
            ToolBarsManager = toolBarsManager;

            // Display and the map are set before the renderer providers are read from them below.
            Display = display;
            SetMap(map);

            // The layer renderers of the panorama view and of the map are made for every layer.
            var glProvider = display.RendererProvider as OpenGlRendererProvider;
            // Only an OpenGL renderer provider gets the layer update callback and the cursor
            // position handler; any other provider still goes to the renderer manager.
            if (glProvider != null)
            {
                // Assigned with =, so this replaces any update callback the provider held before.
                glProvider.UpdateLayerRenderer = UpdateLayerRenderer;
                glProvider.CursorPositionChanged += _cursorLayerRenderer_CursorPositionChanged;
            }
            rendererManager.Add(display.RendererProvider);
            // A map that cannot render layers adds no provider; its point clicks and moves are
            // still handled below.
            var mapRenderer = map as ICanRenderLayers;
            if (mapRenderer != null)
                rendererManager.Add(mapRenderer.RendererProvider);
            // Runs after both adds, so it hooks the display's and the map's providers as well as
            // any the manager already held; a provider added to the manager later gets no travel
            // path or double-click handler from here.
            foreach (ILayerRendererProvider provider in rendererManager.Providers)
            {
                provider.RendererTravelpathClicked += renderer_TravelpathClicked;
                provider.RendererFeatureDoubleClicked += renderer_FeatureDoubleClicked;
            }
            // Handlers of one event run in the order they were added, so a new layer first gets
            // its renderers and then reaches LayerManager_LayerAddedEvent; a removed layer goes
            // straight to the renderer manager.
            layerManager.LayerAddedEvent += LayerManager_LayerAddedToRenderer;
            layerManager.LayerAddedEvent += LayerManager_LayerAddedEvent;
            layerManager.LayerRemovedEvent += rendererManager.Remove;
            layerManager.EditLayerEvent += LayerManager_EditLayerEvent;

            // The main window is built only after the renderers and layer events are set up, and
            // it gets the same display, map and managers.
            _mainform = new ObneNexForm(this, display, map, layerManager, visualizersManager, keyboardManager, glInitializer);
            _sessionController = new SessionController(this, layerManager);
            _sessionController.ReadyChanged += _sessionController_ReadyChanged;

            // The menus of the main window.
            _mainform.OpenFileEvent = OpenFile;
            // Members set with = hold just this one handler and replace any earlier one; those
            // joined with += add to the handlers already present.
            _mainform.AddFileEvent = AddFile;
            _mainform.OpenDirectoryEvent = OpenDirectory;
            _mainform.OpenStreamEvent = OpenStream;
            _mainform.GotoFrameEvent = GotoFrame;
            _mainform.SaveViewEvent += OnSaveViewEvent;
            _mainform.SetColorMapWindowEvent += SetColorMapWindow;
            _mainform.SetExternalWindowEvent = SetExternalWindow;
            _mainform.SetFDOProviderEvent = AddFDOConnection;
            _mainform.SetInmeterEvent = SetInmeter;
            _mainform.SetMarkImportEvent = SetMarkImport;
            _mainform.SetRecorderStatusEvent = SetRecorderStatus;
            _mainform.SetRecordingPathEvent = SetRecordingPath;
            _mainform.SetStreamEquirerectangularToDiskEvent = SetStreamEquirerectangularToDisk;
            _mainform.SetUpdateTumbnailviewEvent = SetUpdateTumbnailview;
            _mainform.SetVirtualCamEvent = SetVirtualCam;
            _mainform.SetVideoExportEvent = SetVideoExport;
            _mainform.DownloadTilesMenuItemClicked += _mainform_DownloadTilesMenuItemClicked;
            _mainform.OpenSessionClicked += _mainform_OpenSessionClicked;
            _mainform.SaveSessionClicked += _mainform_SaveSessionClicked;
            _mainform.SaveSessionAsClicked += _mainform_SaveSessionAsClicked;
            _mainform.EnableCameraCalibChessBoard = EnableCameraCalibChessBoard;
            _mainform.EnableCompass = EnableCompass;
            _mainform.EnableSiftExtraction = EnableSiftExtraction;
            _mainform.EnableViewControl = EnableViewControl;
            _mainform.ShowCameraControlsEvent += ShowCameraControls;

            // The display, its view and the map.
            display.ViewModeChangedEvent += display_ViewModeChangedEvent;
            display.VisbleCamIDsChangedEvent += display_VisbleCamIDsChangedEvent;
            display.ZoomInEvent += display_ZoomInEvent;
            display.ZoomOutEvent += display_ZoomOutEvent;
            display.LoadCameraServerConfigEvent += HandleCameraConfig;
            // Field of view and view direction are optional on the view; a view that lacks either
            // interface gets no handler for it.
            var fieldOfView = display.View as IHaveFieldOfView;
            if (fieldOfView != null)
                fieldOfView.FieldOfViewChangedEvent += FieldOfViewChangedEvent;
            var viewDirection = display.View as IHaveViewDirection;
            if (viewDirection != null)
                viewDirection.ViewChangedEvent += ViewChangedEvent;
            map.PointClicked += map_PointClicked;
            map.PointMoved += map_PointMove;

            visualizersManager.VisualizerLoaded += VisualizersManager_VisualizerLoaded;
            visualizersManager.VisualizerToggled += VisualizersManager_VisualizerToggled;
            screenCaptureProvider.ScreenCaptureRequested += OnScreenCaptureProviderCaptureRequested;
            telvirenProjectTool.TelvirenProjectFeatureClick += renderer_TelvirenProjectClicked;
            SetCameraServerConfigurationEvent = HandleCameraServerConfigurationEvent;
            // Both handlers run, in this order, each time the current file changes.
            CurrentFileChanged += OnCurrentFileChangedCameraSettings;
            CurrentFileChanged += OnCameraViewsChanged;

            // The controller passes itself as the third argument, so the annotations controller
            // works against this instance.
            InitializeAnnotationsController(measurementManager, autoFillManager, this);
            InitializeKeyboardHandlers(keyboardManager);
            CreateCursorLayerRenderer();
            // The cursor layer's change handler is joined only after CreateCursorLayerRenderer has
            // run; the cursor position handler on the OpenGL provider was joined much earlier.
            _cursorLayer.LayerChangedEvent += _cursorLayer_LayerChangedEvent;
            ConfigureAxisLayerRenderer();
            CreateInmeterAnnotationToolbar();
            InitModulesToolBar();
            InitToolsToolBars();
        }
    }
}
