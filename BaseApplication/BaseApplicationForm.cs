/*
 * Builds the main window: a dock panel holding a map pane, a video pane, an optional recorder pane
 * and any views or visualizer contents added later, plus menus whose clicks are mostly passed on
 * to other code. Callers subscribe through write-only properties that add handlers to private
 * events, and the menu handlers raise those events with the item's state or a chosen path. Toggle
 * items for visualizers ask the controller's visualizers manager to show or hide, undo the check
 * when it refuses, and get re-checked from the manager's VisualizerToggled event.
 * SetAvailableModules sets menu visibility and license-based enabling after construction. A
 * recent-files list of at most five paths lives in application settings and is rebuilt into the
 * Recent Files submenu after each change.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Core.Controllers.AlsaLia;
using Core.Displays.Interfaces;
using Core.Layers.Interfaces;
using ObneNex.Interfaces;
using Core.Utils.Types;
using Core.Utils.Broadcast;
using Telviren.AutoUpdater;
using Core.Visualizers.Interfaces;
using Core.Views.Interfaces;
using WeifenLuo.WinFormsUI.Docking;
using Core.Visualizers.Recorder;
using Core.Visualizers.IRTracker;
using Core.Utils.UserControls;
using Core.Visualizers.NClickMeasurement;
using Core.Visualizers.OrthoProjection;
using Core.Visualizers.LayerManager;
using Core.Visualizers.RecordingMerger;
using Core.Utils.GenericHelpForms;
using Core.Visualizers.Annotations;
using Core.Visualizers.MasterMind;
using Core.Visualizers.HeightProfiler;
using Core.Visualizers.SurfaceMeasurement;
using Core.Visualizers.FrameFeed;
using Telviren.Licensing;
using NetTopologySuite.Geometries;
using Telviren.Licensing.UI;
using Core.Utils.Streaming;
using Core.Models.Types;
using Core.Utils;
using System.Configuration;

namespace BaseApplication
{
    using IMap = ObneNex.Interfaces.IMap;

    public partial class BaseApplicationForm : Form, IBaseApplicationForm
    {
        /// <summary>
        /// Class-level logger; only MakeMenuGroupsVisible writes to it, and only when debug logging
        /// is enabled.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(BaseApplicationForm));

        /// <summary>
        /// Views added by AddView, keyed by view name; each entry pairs the view with the dock
        /// content that holds it, so HideView and a repeated AddView reuse that window instead of
        /// creating another.
        /// </summary>
        private readonly Dictionary<string, Pair<IView, IDockContent>> _availableViews = new Dictionary<string, Pair<IView, IDockContent>>();
        /// <summary>
        /// Docked on the left by the constructor; its Map is what the Map property returns.
        /// </summary>
        private readonly MapContainer _mapContainer = new MapContainer();
        private readonly VideoContainer _videoContainer = new VideoContainer();
        /// <summary>
        /// Wraps _videoContainer; it is shown as a document in the main area and cannot be closed
        /// or re-docked by the user.
        /// </summary>
        private readonly DockContent _videoContainerDockContent = new DockContent();
        private Broadcast _broadcast;
        private AlsaLia _controller;
        /// <summary>
        /// First content docked on the left under the map pane; later left-side contents join its
        /// pane as tabs. When its Pane becomes null, the next left-side content takes its place.
        /// </summary>
        private DockContent _dc_leftSide;
        private string _helpfile;
        /// <summary>
        /// Created on the first ShowRecorderContent call and reused after that; closed when the
        /// form closes.
        /// </summary>
        private RecorderControl _recorderContainer;
        /// <summary>
        /// Taken from the controller in the constructor and replaced through SetStartupSettings or
        /// the auto-start dialog; it can be null, so most uses check for that first.
        /// </summary>
        private StartupSettings _startupSettings;
        private ToolBarManager _toolBarManager;
        /// <summary>
        /// Progress window shown while the background update check runs;
        /// updateWorker_RunWorkerCompleted closes it.
        /// </summary>
        private CheckingForUpdateForm _updateProgressForm;

        /// <summary>
        /// Calls neither InitializeComponent nor the handler wiring, so every menu field and the
        /// controller stay null with this constructor.
        /// </summary>
        [Obsolete("Do not use. Only here for the visual studio designer")]
        public BaseApplicationForm()
        {
        }

        /// <summary>
        /// Makes a new GUI.
        /// </summary>
        /// <param name="visualizersManager">The manager whose visualizer toggles are reflected in the menu</param>
        /// <param name="controller">The controller to wich the form will communicate</param>
        public BaseApplicationForm(IVisualizersManager visualizersManager, AlsaLia controller)
        {
            // Keeps the Modules menu checkmarks in step with visualizers shown or hidden by other
            // code; see visualizersManager_VisualizerToggled.
            visualizersManager.VisualizerToggled += visualizersManager_VisualizerToggled;
            // Mirrors the color map window's open state onto the IR imaging menu item.
            controller.ColorMapWindowToggled += controller_ColorMapWindowToggled;
        }

        /// <summary>
        /// Chains to the two-argument constructor first, so both toggle handlers are attached
        /// before InitializeComponent creates the menu items they touch; those events must not fire
        /// until this constructor has finished.
        /// </summary>
        public BaseApplicationForm(AlsaLia controller, IPlayerControl display, IMap map, ILayerManager layermanager,
            IVisualizersManager visualizersManager)
            : this(visualizersManager, controller)
        {
            // Raises the process-wide default limit of concurrent HTTP connections per host to 20;
            // it applies to every connection point created later in the process, not only to this
            // form.
            ServicePointManager.DefaultConnectionLimit = 20;
            //First initialize the form
            InitializeComponent();
            // The dock panel shows every window itself; the MDI client area under it stays hidden
            // (Mono would draw it over the dock panel).
            foreach (MdiClient client in Controls.OfType<MdiClient>())
                client.Visible = false;

            //Read units from app.config and set menu style
            NameValueCollection appSettings = ConfigurationManager.AppSettings;
            // Only the exact lowercase value "imperial" checks the imperial item; a missing key
            // (null), any other text or a different casing checks metric instead.
            try
            {
                string units = appSettings["units"];
                if ("imperial".Equals(units))
                {
                    imperialToolStripMenuItem.Checked = true;
                    metricToolStripMenuItem.Checked = false;
                }
                else
                {
                    imperialToolStripMenuItem.Checked = false;
                    metricToolStripMenuItem.Checked = true;
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
            }
            

            // Menu items for the handlers below that the designer left without one.
            int exit = bestandToolStripMenuItem.DropDownItems.IndexOf(afsluitenToolStripMenuItem);
            // The two inserts at exit run before the inserts at index 1, because those would shift
            // the Exit item by two and leave exit stale. Both use the same index, so the later
            // insert lands above the earlier one, giving Convert file, then Upload file, then
            // Exit.
            bestandToolStripMenuItem.DropDownItems.Insert(exit, new ToolStripMenuItem("Upload file...", null, uploadFileToolStripMenuItem_Click));
            bestandToolStripMenuItem.DropDownItems.Insert(exit, new ToolStripMenuItem("Convert file...", null, convertFileToolStripMenuItem_Click));
            // Same effect at the top: inserting Open directory at 1 after Add file puts Open
            // directory directly under Open file and Add file beneath it.
            bestandToolStripMenuItem.DropDownItems.Insert(1, new ToolStripMenuItem("Add file...", null, addFileToolStripMenuItem_Click));
            bestandToolStripMenuItem.DropDownItems.Insert(1, new ToolStripMenuItem("Open directory...", null, openDirectoryToolStripMenuItem_Click));
            // CheckOnClick flips the check before Click is raised, so the handler reads the new
            // state from the sender.
            optiesToolStripMenuItem.DropDownItems.Add(new ToolStripMenuItem("Stream to virtual camera device", null, streamToVirtualCameraDeviceToolStripMenuItem_Click) { CheckOnClick = true });
            helpToolStripMenuItem.DropDownItems.Add(new ToolStripMenuItem("Check for updates", null, checkForUpdatesToolStripMenuItem_Click));
            gISToolStripMenuItem.DropDownItems.Add(new ToolStripMenuItem("FDO providers...", null, fDOProvidersToolStripMenuItem_Click));

            // hide beta menu
            betaToolStripMenuItem.Visible = false;
            // Hidden here and again at the end of SetAvailableModules, because
            // MakeMenuGroupsVisible makes any group visible as soon as one of its leaves is
            // enabled, and the Beta leaves are enabled by default.
            betaToolStripMenuItem.Enabled = false;

            // Fills Recent Files from the saved settings before the window is shown.
            UpdateMRUMenu();

            // Must be set before LoadModules or any menu handler runs, since SetAvailableModules
            // and the visualizer toggles read the controller without further checks.
            _controller = controller;

            //then set the diplay and the map(s)
            _mapContainer.Dock = DockStyle.Fill;

            //
            //MapContainer - by defining the Control class as the initial content instead of the form class.
            //
            DockContent mapcontainerDC = new DockContent { Text = "Map", Controls = { _mapContainer }, CloseButtonVisible = false };
            // The map pane is the first pane created in dockPanel1, which is what
            // dockPanel1.Panes[0] refers to when AddDockContent docks left-side contents beneath
            // it.
            mapcontainerDC.Show(dockPanel1, DockState.DockLeft);

            //
            //VideoContainer - by defining the Form class as the initial content
            //
            _videoContainer.Display = display;
            _videoContainer.Dock = DockStyle.Fill;
            _videoContainerDockContent.Text = "Video";
            _videoContainerDockContent.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _videoContainerDockContent.Controls.Add(_videoContainer);
            _videoContainerDockContent.CloseButtonVisible = false;
            _videoContainerDockContent.AllowEndUserDocking = false;
            // Shown without a DockState, so it opens as a document filling the centre of the dock
            // panel.
            _videoContainerDockContent.Show(dockPanel1);

            //
            //Now do the control stuff
            //
            openFileToolStripMenuItem.Visible = true;
            openStreamToolStripMenuItem.Visible = true;

            openFileToolStripMenuItem.Visible = true;
            openStreamToolStripMenuItem.Visible = true;

            //Apparently we are loaded so lets set the view
            Shown += _controller.LoadStartupSettings;

            // add version number
            Text += @" " + Core.Utils.Version.Information.Current;


            _videoContainer.Display = display;
            // Assigned after the map pane is docked; the Map property returns this value.
            _mapContainer.Map = map;
            // _startupSettings must be set before ShowRecorderContent runs below, because that
            // method reads it when it creates the recorder.
            _startupSettings = _controller.StartupSettings;
            // ShowRecorder in the startup settings forces the recorder on; the controller may also
            // report it active without those settings.
            if (_startupSettings != null && _startupSettings.ShowRecorder)
            {
                _controller.RecorderActive = true;
            }
            // Runs after _startupSettings is set, so the recorder gets its default summary and
            // recording path on creation.
            if (_controller.RecorderActive)
                ShowRecorderContent();
            _toolBarManager = new ToolBarManager(this, this);
            // Setting Checked in code does not raise Click, so this copies the controller's value
            // into the menu without calling skipOnErrorToolStripMenuItem_Click back.
            skipOnErrorToolStripMenuItem.Checked = _controller.SkipOnError;
            // Attached only here, after the controller is assigned, so the designer's initial
            // checked state does not reach BaseController.Display before it exists.
            toolStripMenuItem4.CheckStateChanged += viewLockToolStripMenuItem_CheckStateChanged;
        }

        #region Public events

        /// <summary>
        /// Raised with this form as sender by the menu handler of the same name, and only when some
        /// subscriber is attached.
        /// </summary>
        public event EventHandler DownloadTilesMenuItemClicked;
        public event EventHandler OpenSessionClicked;
        public event EventHandler SaveSessionAsClicked;
        public event EventHandler SaveSessionClicked;
        public event SaveViewDelegate SaveViewEvent;
        public event SetColorMapWindowDelegate SetColorMapWindowEvent;
        /// <summary>
        /// These private events are subscribed only through the write-only properties below and
        /// raised from menu handlers with the item's checked state or the chosen value.
        /// </summary>
        private event AddFileDelegate _addFileEvent;
        private event GotoFrameDelegate _gotoFrameEvent;
        private event OpenDirectoryDelegate _OpenDirectoryEvent;
        private event OpenFileDelegate _openFileEvent;
        private event OpenStreamDelegate _openStreamEvent;
        private event SetExternalWindowDelegate _setExternalWindowEvent;
        private event SetFDOProviderDelegate _setFDOProviderEvent;
        private event SetInmeterDelegate _setInmeterEvent;
        private event SetMarkImportDelegate _setMarkImportEvent;
        private event SetRecorderStatusDelegate _setRecorderStatusEvent;
        private event SetRecordingPathDelegate _setRecordingPathEvent;
        private event SetStreamEquirerectangularToDiskDelegate _setStreamEquirerectangularToDiskEvent;
        private event SetUpdateTumbnailviewDelegate _setUpdateTumbnailviewEvent;
        private event SetVideoExportDelegate _setVideoExportEvent;
        private event SetVirtualCamDelegate _setVirtualCamEvent;

        #endregion Public events

        #region Public properties

        public AddFileDelegate AddFileEvent
        {
            // Each assignment adds a handler rather than replacing the earlier one, so setting the
            // property twice makes both run, and no handler can be removed afterwards; the other
            // event properties work the same way.
            set { _addFileEvent += value.Invoke; }
        }

        /// <summary>
        /// Exposes the File menu so other code can add its own items; the other menu getters below
        /// do the same for their menus.
        /// </summary>
        public ToolStripMenuItem FileMenu
        {
            get { return bestandToolStripMenuItem; }
        }

        public ToolStripMenuItem GISMenu
        {
            get { return gISToolStripMenuItem; }
        }

        public GotoFrameDelegate GotoFrameEvent
        {
            set { _gotoFrameEvent += value.Invoke; }
        }

        public IMap Map
        {
            get { return _mapContainer.Map; }
        }

        public ToolStripMenuItem NewCameraConfigMenu
        {
            get { return newCameraConfiguraitonToolStripMenuItem; }
        }

        public OpenDirectoryDelegate OpenDirectoryEvent
        {
            set { _OpenDirectoryEvent += value.Invoke; }
        }

        public OpenFileDelegate OpenFileEvent
        {
            set { _openFileEvent += value.Invoke; }
        }

        public OpenStreamDelegate OpenStreamEvent
        {
            set { _openStreamEvent += value.Invoke; }
        }

        public ToolStripMenuItem OpenStreamMenu
        {
            get { return openStreamToolStripMenuItem; }
        }

        public ToolStripMenuItem OptionsMenu
        {
            get { return optiesToolStripMenuItem; }
        }

        public SetExternalWindowDelegate SetExternalWindowEvent
        {
            set { _setExternalWindowEvent += value.Invoke; }
        }

        public SetFDOProviderDelegate SetFDOProviderEvent
        {
            set { _setFDOProviderEvent += value.Invoke; }
        }

        public SetInmeterDelegate SetInmeterEvent
        {
            set { _setInmeterEvent += value.Invoke; }
        }

        public SetMarkImportDelegate SetMarkImportEvent
        {
            set { _setMarkImportEvent += value.Invoke; }
        }

        public SetRecorderStatusDelegate SetRecorderStatusEvent
        {
            set { _setRecorderStatusEvent += value.Invoke; }
        }

        public SetRecordingPathDelegate SetRecordingPathEvent
        {
            set { _setRecordingPathEvent += value.Invoke; }
        }

        /// <summary>
        /// Replaces the settings without touching an existing recorder; only the next
        /// ShowRecorderContent call uses the new recording path.
        /// </summary>
        public StartupSettings SetStartupSettings
        {
            set { _startupSettings = value; }
        }

        public SetStreamEquirerectangularToDiskDelegate SetStreamEquirerectangularToDiskEvent
        {
            set { _setStreamEquirerectangularToDiskEvent += value.Invoke; }
        }

        public SetUpdateTumbnailviewDelegate SetUpdateTumbnailviewEvent
        {
            set { _setUpdateTumbnailviewEvent += value.Invoke; }
        }

        public SetVirtualCamDelegate SetVirtualCamEvent
        {
            set { _setVirtualCamEvent += value.Invoke; }
        }

        public SetVideoExportDelegate SetVideoExportEvent
        {
            set { _setVideoExportEvent += value.Invoke; }
        }

        #endregion Public properties

        #region Protected properties

        /// <summary>
        /// Gives derived forms the controller; handlers in this class also use it.
        /// </summary>
        protected AlsaLia BaseController
        {
            get { return _controller; }
        }

        #endregion Protected properties

        #region Public methods

        ///<summary>
        /// Adds new content to the dock panel.
        ///</summary>
        /// <param name="labelText">The caption of the new content.</param>
        /// <param name="control">The control to show in the new content</param>
        /// <param name="location">the location where you need the content</param>
        public IDockContent AddDockContent(string labelText, Control control, DockAlignment location)
        {
            // Contents created here have no close button.
            DockContent dc = new DockContent {Text = labelText, Controls = {control}, CloseButtonVisible = false};
            // For Left, the first content docks in a new pane taking the bottom half of the map
            // pane; later ones join that pane as tabs placed before _dc_leftSide. Example: adding
            // A then B on the left gives A under the map, then B as a tab ahead of A.
            if (location == DockAlignment.Left)
            {
                if (_dc_leftSide == null || _dc_leftSide.Pane == null)
                {
                    _dc_leftSide = dc;
                    dc.Show(dockPanel1.Panes[0], DockAlignment.Bottom, 0.5);
                }
                else
                {
                    dc.Show(_dc_leftSide.PanelPane, _dc_leftSide);
                }
            } else if (location == DockAlignment.Right)
            {
                // Right docks to the right edge; any other alignment, Top included, falls through
                // to the bottom edge.
                dc.Show(dockPanel1, DockState.DockRight);
            } else // Bottom
            {
                dc.Show(dockPanel1, DockState.DockBottom);
            }
            return dc;
        }

        /// <summary>
        /// Same left-side placement as the other overload, but only for the IR tracker and recorder
        /// types; every other visualizer type docks at the bottom, and there is no right-side case.
        /// </summary>
        public void AddDockContent(Type visualizerType, DockContent dockContent)
        {
            if (visualizerType == typeof (IRTrackerControl) ||
                visualizerType == typeof (RecorderControl))
            {
                if (_dc_leftSide == null || _dc_leftSide.Pane == null)
                {
                    _dc_leftSide = dockContent;
                    dockContent.Show(dockPanel1.Panes[0], DockAlignment.Bottom, 0.5);
                }
                else
                {
                    dockContent.Show(_dc_leftSide.PanelPane, _dc_leftSide);
                }
            }
            else
                dockContent.Show(dockPanel1, DockState.DockBottom);
        }

        /// <summary>
        /// Only forwards to subscribers: no existence check, progress display or recent-files
        /// entry, unlike OpenFile.
        /// </summary>
        public virtual void AddFile(string filename)
        {
            if (_addFileEvent != null)
                _addFileEvent(filename);
        }

        /// <summary>
        /// The first call for a name wraps newView in new dock content at location; later calls
        /// with that name ignore newView and location and re-show the stored content.
        /// </summary>
        public void AddView(string viewName, Core.Views.Interfaces.IView newView, DockAlignment location)
        {
            if (!_availableViews.ContainsKey(viewName))
            {
                IDockContent dc = AddDockContent(viewName, newView as Control, location);
                _availableViews.Add(viewName, new Pair<IView, IDockContent>(newView, dc));
            }
            else // if it currently exists, just show it
            {
                Pair<IView, IDockContent> data = _availableViews[viewName];
                DockContent dock = data.second as DockContent;
                // Show with no arguments brings the content back in the dock state it last had.
                dock.Show();
            }
        }

        public void EnableControlsForRecordings(bool enabled)
        {
            // Download map tiles is disabled in the designer but tagged DONTHIDE, so
            // MakeMenuGroupsVisible keeps it visible while disabled until this enables it.
            downloadTilesToolStripMenuItem.Enabled = enabled;
        }

        public void HideView(string viewName)
        {
            // Null or unknown names are ignored; a hidden view keeps its entry, so AddView can
            // show it again.
            if (viewName == null)
                return;
            if (!_availableViews.ContainsKey(viewName))
                return;
            Pair<IView, IDockContent> data = _availableViews[viewName];
            DockContent dock = data.second as DockContent;
            dock.Hide();
        }

        /// <summary>
        /// Dereferences the controller's license inside SetAvailableModules, so it may only be
        /// called on a form built with the main constructor.
        /// </summary>
        public void LoadModules(Splash splashscreen)
        {
            splashscreen.ProgressChanged("Loading modules");
            SetAvailableModules(splashscreen);
        }
        
        public virtual void OpenDirectory(String path)
        {
            if (_OpenDirectoryEvent != null)
                _OpenDirectoryEvent(path);
        }

        public virtual void OpenFile(string filename)
        {
            // A missing file shows a warning and returns before any subscriber runs or the path
            // reaches the recent-files list.
            if (!System.IO.File.Exists(filename))
            {
                MessageBox.Show("Kan opgegeven bestand niet vinden!", "Bestand niet gevonden", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The subscribers run synchronously on the UI thread between showing and hiding the
            // marquee and label, so they appear on screen only if painting happens while those
            // handlers run.
            toolStripProgressBar1.Visible = true;
            toolStripStatusLabel1.Visible = true;
            toolStripStatusLabel1.Text = "Processing file";

            if (_openFileEvent != null)
                _openFileEvent(filename);
            toolStripProgressBar1.Visible = false;
            toolStripStatusLabel1.Visible = false;

            // Any exception from updating the recent-files list is ignored, so it cannot affect
            // the open that already happened.
            try
            {
                AddToMRU(filename);
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// The control is created once, but every call wraps it in a new DockContent; a WinForms
        /// control has one parent, so it moves into the newest one.
        /// </summary>
        public void ShowRecorderContent()
        {
            if (_recorderContainer == null)
            {
                _recorderContainer = new RecorderControl();
                // The default summary is applied only when the control is created; the auto-start
                // dialog also re-applies it to an existing recorder.
                if (_startupSettings != null && _startupSettings.UseDefaultRecordingSummaryConfiguration)
                {
                    _recorderContainer.SetDefaultRecordingSummary(_startupSettings.DefaultRecordingSummaryConfiguration);
                }
                if (_startupSettings != null && _startupSettings.GPSPort != "")
                {
                    int baud = _startupSettings.BaudRate;
                }
            }

            // it will be null if initialized though the designer
            if (_startupSettings != null)
                _recorderContainer.SetRecordingPath(_startupSettings.RecordingPath);

            _recorderContainer.Dock = DockStyle.Fill;
            DockContent dc = new DockContent { Text = "Recorder", Controls = { _recorderContainer }, CloseButtonVisible = false };
            // Goes through the Type overload, so the recorder takes the left-side placement under
            // the map.
            AddDockContent(typeof(RecorderControl), dc);
        }

        /// <summary>
        ///  Sync toggleing of session buttons
        /// </summary>
        /// <param name="enable"></param>
        public void ToggleSessionControls(bool enable)
        {
            // Callable from any thread: off the UI thread it queues itself with BeginInvoke and
            // returns before the items change.
            if (InvokeRequired)
            {
                BeginInvoke(new Action<bool>(ToggleSessionControls), enable);
                return;
            }
            openSessionToolStripMenuItem.Enabled = enable;
            saveSessionAsToolStripMenuItem.Enabled = enable;
            saveSessionToolStripMenuItem.Enabled = enable;
        }

        #endregion Public methods

        #region Protected methods

        /// <summary>
        /// The controller is disposed together with the form, after the designer components and the
        /// base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
            _controller.Dispose();
        }

        #endregion Protected methods

        #region Private methods

        /// <summary>
        /// Uses the same file picker as Open file, but hands the path to AddFile instead of
        /// OpenFile.
        /// </summary>
        private void addFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string filename;
            if (GenericFunctions.OpenTelvirenFile(out filename))
                AddFile(filename);
        }

        /// <summary>
        /// A path already in the list is left where it is; a new one goes to the front, and the
        /// list is cut back to five from the end. Example: [a,b,c,d,e] plus f gives [f,a,b,c,d,e],
        /// then e is removed; adding c again leaves the order unchanged.
        /// </summary>
        private void AddToMRU(string path)
        {
            if (!Properties.Settings.Default.Mru.Contains(path)) //an second miss click doesnt destroy the list
                Properties.Settings.Default.Mru.Insert(0, path);


            while (Properties.Settings.Default.Mru.Count > 5)
                Properties.Settings.Default.Mru.RemoveAt(Properties.Settings.Default.Mru.Count - 1);

            // Persists the list in the settings before the submenu is rebuilt from it.
            Properties.Settings.Default.Save();

            UpdateMRUMenu();
        }

        /// <summary>
        /// Application.Exit still raises FormClosing, so Form1_FormClosing calls UnLoad on a
        /// controller that was already disposed here.
        /// </summary>
        private void afsluitenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _controller.Dispose();
            Application.Exit();
        }

        private void annotatiesToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
        {
            // ShowHideVisualizer returning false means the visualizer did not change, so the check
            // is flipped back; that raises CheckStateChanged again, and the manager is asked once
            // more with the original state.
            bool toggled = _controller.VisualizersManager.ShowHideVisualizer(typeof(AnnotationControl), "Telviren.MoviePlayer.Annotations", annotatiesToolStripMenuItem.Checked);
            if (!toggled)
                annotatiesToolStripMenuItem.Checked = !annotatiesToolStripMenuItem.Checked;
        }

        private void autoStartOptiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog starts from the current settings when there are any; on OK they are saved
            // through the controller.
            StartupConfigDialog dialog = new StartupConfigDialog();
            if (_startupSettings != null)
            {
                dialog.Settings = _startupSettings;
            }
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                _startupSettings = dialog.Settings;
                _controller.SaveStartupSettings(_startupSettings);
                // Only the summary is pushed to an existing recorder; its recording path is left
                // as it was.
                if (_startupSettings.UseDefaultRecordingSummaryConfiguration && _recorderContainer != null) // set recording summary
                {
                    _recorderContainer.SetDefaultRecordingSummary(_startupSettings.DefaultRecordingSummaryConfiguration);
                }
            }
        }

        /// <summary>
        /// Sends the startup longitude and latitude to the storage client; _startupSettings must
        /// not be null here.
        /// </summary>
        private void ChangeDefaultGPSPosition()
        {
            Point p = new Point(_startupSettings.Longitude, _startupSettings.Latitude);
            _controller.StorageClient.SetDefaultGPSPosition(_startupSettings.Longitude, _startupSettings.Latitude);
        }

        /// <summary>
        /// Checks each recent-files entry whose text equals label exactly and unchecks all the
        /// others.
        /// </summary>
        private void CheckCurrentDropDownItems(string label)
        {
            foreach (ToolStripMenuItem item in recentFilesToolStripMenuItem.DropDownItems)
                if (item.Text.Equals(label))
                    item.Checked = true;
                else
                    item.Checked = false;
        }

        /// <summary>
        /// The check runs on a BackgroundWorker; started from the UI thread, its completion handler
        /// runs back on that thread, where it can close the progress form.
        /// </summary>
        private void checkForUpdatesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _updateProgressForm = new CheckingForUpdateForm();
            _updateProgressForm.Show();

            var updateWorker = new System.ComponentModel.BackgroundWorker();
            updateWorker.DoWork += updateWorker_DoWork;
            updateWorker.RunWorkerCompleted += updateWorker_RunWorkerCompleted;
            updateWorker.RunWorkerAsync();
        }

        private void chessToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Passes the menu item and its state after CheckOnClick has flipped it.
            if (EnableCameraCalibChessBoard != null)
                EnableCameraCalibChessBoard(sender, chessToolStripMenuItem.Checked);
        }

        /// <summary>
        /// Public delegate fields, unlike the event properties above: a plain assignment replaces
        /// any earlier handler, and any caller can clear them.
        /// </summary>
        public System.Action<object, bool> EnableCameraCalibChessBoard;
        public System.Action<bool> EnableCompass;
        public System.Action<object, bool> EnableMatchAndStore;
        public System.Action<object, bool> EnableSiftExtraction;
        public System.Action<string, bool> EnableViewControl;

        /// <summary>
        /// Setting Checked in code does not raise Click, so this does not call
        /// SetColorMapWindowEvent back.
        /// </summary>
        private void controller_ColorMapWindowToggled(object sender, WindowToggledEventArgs e)
        {
            iRColorImagingToolStripMenuItem.Checked = e.Toggled;
        }

        private void convertFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ConvertFile cf = new ConvertFile(_controller);
            cf.ShowDialog();
        }

        private void demoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (EnableViewControl != null)
                EnableViewControl("cosinechange", demoToolStripMenuItem.Checked);
        }

        private void detailsDisplayToFront(IPlayerControl caller)
        {
        }

        private void disableTumbnailviewUpdateToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
        {
            // Passes the checked state, so true means the user asked for thumbnail view updates to
            // be disabled.
            if (_setUpdateTumbnailviewEvent != null)
                _setUpdateTumbnailviewEvent(disableTumbnailviewUpdateToolStripMenuItem.Checked);
        }

        private void downloadTilesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (DownloadTilesMenuItemClicked != null)
                DownloadTilesMenuItemClicked(this, e);
        }
        private void fDOProvidersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_setFDOProviderEvent != null)
                _setFDOProviderEvent(true);
        }

        /// <summary>
        /// Text data wins over a file list and only the first dropped file is used; the text is
        /// taken as a path, and OpenFile shows a warning if it does not exist.
        /// </summary>
        private void Form1_DragDrop(object sender, DragEventArgs de)
        {
            string file = "";
            // only take the first thing dragged
            if (de.Data.GetDataPresent(DataFormats.Text))
                file = (string)de.Data.GetData(DataFormats.Text);
            else if (de.Data.GetDataPresent(DataFormats.FileDrop))
            {
                string[] files = (string[])de.Data.GetData(DataFormats.FileDrop);
                file = files[0];
            }

            OpenFile(file);
        }

        private void Form1_DragEnter(object sender, DragEventArgs de)
        {
            // Only text and file drops are accepted; AllowDrop is set on the form in the designer.
            if (de.Data.GetDataPresent(DataFormats.Text) || de.Data.GetDataPresent(DataFormats.FileDrop))
                de.Effect = DragDropEffects.Copy;
            else
                de.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Unloads the controller, then stops the broadcast and closes the recorder when they
        /// exist; closing is never cancelled here.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            _controller.UnLoad();
            if (_broadcast != null)
                _broadcast.Stop();
            if (_recorderContainer != null)
                _recorderContainer.Close();
        }

        /// <summary>
        /// Load comes before Shown, so a file named on the command line opens before the
        /// controller's LoadStartupSettings runs.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            Focus();
            ReadArguments();
        }

        private void generateFramesDatabaseToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BaseController.GenerateFramesDatabase();
        }

        private void goToFrameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int frameNr;
            // The event is raised only when the dialog returns true with a frame number.
            if (Core.Utils.GenericHelpForms.GotoFrame.GotoFrameNr(out frameNr))
            {
                if (_gotoFrameEvent != null)
                    _gotoFrameEvent(frameNr);
            }
        }

        private void telvirenMarkFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Raised without a null check, so a handler must be attached through
            // SetMarkImportEvent before this item is clicked.
            _setMarkImportEvent(true);
        }

        private void inmeterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_setInmeterEvent != null)
                _setInmeterEvent(inmeterToolStripMenuItem.Checked);
        }

        private void iRColorImagingToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (SetColorMapWindowEvent != null)
                SetColorMapWindowEvent(iRColorImagingToolStripMenuItem.Checked);
        }

        private void layerAsStorageClientToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BaseController.InitializeStorageClient(null);
        }

        private void layerManagerToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
        {
            bool toggled = _controller.VisualizersManager.ShowHideVisualizer(typeof(LayerManagerControl), "Telviren.MoviePlayer.LayerManager", layerManagerToolStripMenuItem.Checked);
            if (!toggled)
                layerManagerToolStripMenuItem.Checked = !layerManagerToolStripMenuItem.Checked;
        }

        private void licenseInformationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Lists, comma-separated, each module from the known module list that the license
            // contains; with no license the list is empty.
            var form = new Telviren.Licensing.UI.LicenseForm(
                string.Format("Available modules:\n{0}",
                    string.Join(", ",
                        Modules.AllMoviePlayerModules.Where(x => _controller.License != null && _controller.License.HasModule(x)).Distinct())));
            var result = form.ShowDialog(this);
            // A new license file is only noted; the running process keeps the license it loaded.
            if (result == DialogResult.Retry)
            {
                if (!String.IsNullOrEmpty(form.NewLicenseFilePath))
                {
                    MessageBox.Show("Please restart the application to use the new licence!");
                }
            }
        }

        private void loadViewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog d = new OpenFileDialog();
            d.Filter = "Telviren Setup Files (*.hsf)|*.hsf";
            // Cancelling or picking a path that no longer exists does nothing.
            if (d.ShowDialog() == DialogResult.OK && System.IO.File.Exists(d.FileName))
            {
                CameraServerConfiguration config = null;
                try
                {
                    config = CameraServerConfiguration.CreateFromFile(d.FileName);
                }
                catch (Exception exception)
                {
                    // A file that cannot be parsed is only logged to the console, and the
                    // controller gets no configuration.
                    Console.WriteLine(@"Error @ loadViewToolStripMenuItem_Click" + exception);
                }

                if (config != null)  
                    BaseController.HandleCameraConfig(config);
            }
        }

        /// <summary>
        /// Recursive: a leaf is visible when enabled or tagged DONTHIDE (any case), but returns
        /// Enabled, so a disabled DONTHIDE leaf does not keep its parent visible. A group is
        /// visible only if some descendant leaf is enabled. Example: a group whose only enabled
        /// leaf is disabled Download map tiles stays hidden.
        /// </summary>
        private bool MakeMenuGroupsVisible(ToolStripMenuItem menuitem)
        {
            if (menuitem.DropDownItems.Count == 0)
            {
                if (log.IsDebugEnabled) log.Debug("\tleaf: " + menuitem.Text + (menuitem.Enabled ? " is visible" : " is NOT visible"));
                var tag = menuitem.Tag != null ? menuitem.Tag.ToString() : string.Empty;
                menuitem.Visible = menuitem.Enabled || tag.Equals("DONTHIDE", StringComparison.OrdinalIgnoreCase);
                return menuitem.Enabled;
            }
            var visible = false;
            foreach (var item in menuitem.DropDownItems)
            {
                var tool = item as ToolStripMenuItem;
                // Separators are not menu items, so they are skipped and keep their own
                // visibility.
                if (tool != null)
                {
                    if (MakeMenuGroupsVisible(tool))
                        visible = true;
                }
            }
            if (log.IsDebugEnabled) log.Debug("branche: " + menuitem.Text + (visible ? " is visisble" : " is NOT visisble"));
            menuitem.Visible = visible;
            return visible;
        }
        
        private void nclickMeasurementToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Unlike the CheckStateChanged handlers, this runs on Click, so flipping the check
            // back does not call this handler again.
            bool toggled = _controller.VisualizersManager.ShowHideVisualizer(typeof(NClickMeasurement), "Telviren.MoviePlayer.Annotations", nclickMeasurementToolStripMenuItem.Checked);
            if (!toggled)
                nclickMeasurementToolStripMenuItem.Checked = !nclickMeasurementToolStripMenuItem.Checked;
            if (_controller.VisualizersManager.Visualizers.Any(v => v.GetType() == typeof (NClickMeasurement)))
            {
                var nClickMeasurement =
                    (NClickMeasurement) _controller.VisualizersManager.Visualizers.Find(v => v.GetType() == typeof (NClickMeasurement));
            }
        }

        private void newCameraConfiguraitonToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CameraServerConfiguration config = null;
            CameraConfigDialog d = new CameraConfigDialog(ref config);
            d.ShowDialog();
            // Only a new configuration is saved as a setup file and then opened; an empty name
            // from SaveSetupFile means nothing is opened.
            if (d.SetNewConfig)
            {
                string filename = GenericFunctions.SaveSetupFile(config);
                if (filename != String.Empty)
                { 
                    OpenFile(filename);
                }
            }
        }

        private void openDirectoryToolStripMenuItem_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fd = new FolderBrowserDialog();
            if (fd.ShowDialog() == DialogResult.OK)
                OpenDirectory(fd.SelectedPath);
        }

        /// <summary>
        /// A successful pick also re-runs SetAvailableModules, even when OpenFile rejects a missing
        /// file.
        /// </summary>
        private void openFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string filename;
            if (GenericFunctions.OpenTelvirenFile(out filename))
            {
                OpenFile(filename);
                SetAvailableModules();
            }
        }

        private void openSessionToolStripMenuItem_Click(object sender, EventArgs e)
        {
                if (OpenSessionClicked != null)
                    OpenSessionClicked(this, e);
        }

        private void openStreamToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The marquee and label stay visible while the modal stream dialog is open and are
            // hidden once it closes, whatever the result.
            toolStripProgressBar1.Visible = true;
            toolStripStatusLabel1.Visible = true;
            toolStripStatusLabel1.Text = "Opening stream";
            OpenStreamDialog od = new OpenStreamDialog();
            if (od.ShowDialog() == DialogResult.OK)
            {
                if (_openStreamEvent != null)
                    _openStreamEvent(od.Address.ToString());
            }
            toolStripProgressBar1.Visible = false;
            toolStripStatusLabel1.Visible = false;
        }

        private void orthoProjectionToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
        {
            bool toggled = _controller.VisualizersManager.ShowHideVisualizer(typeof(OrthoProjectionControl), "Telviren.MoviePlayer.Core", orthoProjectionToolStripMenuItem.Checked);
            if (!toggled)
                orthoProjectionToolStripMenuItem.Checked = !orthoProjectionToolStripMenuItem.Checked;
        }
        /// <summary>
        /// Rebuilds a path that may have been split at spaces, popping arguments from the end until
        /// only the executable path is left. Example: [exe, "C:\My", "file.hrs"] gives "C:\My
        /// file.hrs " with a trailing space; File.Exists then decides whether OpenFile is called.
        /// </summary>
        private void ReadArguments()
        {
            String[] args = Environment.GetCommandLineArgs();
            if (args.Length > 1)
            {
                Stack<string> argsstack = new Stack<string>(args);
                var possiblefilename = "";
                while (argsstack.Count > 1 && !possiblefilename.EndsWith("*.hrs"))
                {
                    possiblefilename = argsstack.Pop() + " " + possiblefilename;
                }
                if (System.IO.File.Exists(possiblefilename))
                {
                    OpenFile(possiblefilename);
                }
            }
        }

        private void recentFilesToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        private void recentFilesToolStripMenuItem_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Entry text is the full stored path; reopening it leaves the list order unchanged,
            // and a missing file shows the warning but stays in the list.
            OpenFile(e.ClickedItem.Text);
        }

        private void recordingMergingToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
        {
            // Same revert rule as the other CheckStateChanged items: flipping back re-enters this
            // handler with the original state.
            bool toggled = _controller.VisualizersManager.ShowHideVisualizer(typeof(RecordingMergerControl), "Telviren.MoviePlayer.RecordingMerging", recordingMergingToolStripMenuItem.Checked);
            if (!toggled)
                recordingMergingToolStripMenuItem.Checked = !recordingMergingToolStripMenuItem.Checked;
        }

        private void renderCompassToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (EnableCompass != null)
                EnableCompass(renderCompassToolStripMenuItem.Checked);
        }

        private void renderExternalCameraToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // With no subscriber, success stays false and the check is flipped back; a subscriber
            // returning false does the same.
            bool success = false;
            if (_setExternalWindowEvent != null)
            {
                success = _setExternalWindowEvent(renderExternalCameraToolStripMenuItem.Checked);
            }
            if (!success)
                renderExternalCameraToolStripMenuItem.Checked = !renderExternalCameraToolStripMenuItem.Checked;
        }

        private void lineOfSightToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool toggled = _controller.VisualizersManager.ShowHideVisualizer(typeof(MasterMindControl), "Telviren.MoviePlayer.FrameFeed", lineOfSightToolStripMenuItem.Checked);
            if (!toggled)
                lineOfSightToolStripMenuItem.Checked = !lineOfSightToolStripMenuItem.Checked;
        }
        private void frameFeedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool toggled = _controller.VisualizersManager.ShowHideVisualizer(typeof(FrameFeedControl), "Telviren.MoviePlayer.HeightProfiler", frameFeedToolStripMenuItem.Checked);
            if (!toggled)
                frameFeedToolStripMenuItem.Checked = !frameFeedToolStripMenuItem.Checked;
        }

        /// <summary>
        /// Handled on Click, so reverting the check does not re-enter.
        /// </summary>
        private void renderHeightToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bool toggled = _controller.VisualizersManager.ShowHideVisualizer(typeof(HeightProfilerControl), "Telviren.MoviePlayer.HeightProfiler", renderHeightToolStripMenuItem.Checked);
            if (!toggled)
                renderHeightToolStripMenuItem.Checked = !renderHeightToolStripMenuItem.Checked;
            // Runs whether the item was just checked or unchecked, as long as a height profiler is
            // in the visualizer list.
            if (_controller.VisualizersManager.Visualizers.Any(v => v.GetType() == typeof(HeightProfilerControl)))
            {
                var heightProfiler =
                    (HeightProfilerControl)_controller.VisualizersManager.Visualizers.Find(v => v.GetType() == typeof(HeightProfilerControl));
                // GpsInfoSet makes the profiler's SetGPSInfo get handed to the controller only
                // once, however often the item is toggled.
                if (!heightProfiler.GpsInfoSet)
                {
                    BaseController.SetGPSInfoEvent = heightProfiler.SetGPSInfo;
                    heightProfiler.GpsInfoSet = true;
                }
            }
        }

        private void saveSessionAsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (SaveSessionAsClicked != null)
                SaveSessionAsClicked(this, e);
        }

        private void saveSessionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (SaveSessionClicked != null)
                SaveSessionClicked(this, e);
        }

        private void saveViewToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SaveFileDialog d = new SaveFileDialog { Filter = "Telviren Setup Files (*.hsf)|*.hsf" };
            // The chosen path only reaches SaveViewEvent subscribers; with none, nothing is
            // written.
            if (d.ShowDialog(this) == DialogResult.OK)
            {
                if (SaveViewEvent != null)
                    SaveViewEvent(d.FileName);
            }
        }

        private void selectRecordingSavePathToolStripMenuItem_Click(object sender, EventArgs e)
        {
            folderBrowserDialog1.Description = "Select recording destination folder";
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                // Only an OK result with a chosen folder reaches the subscribers.
                if (_setRecordingPathEvent != null)
                    _setRecordingPathEvent(folderBrowserDialog1.SelectedPath);
            }
        }

        private void SetAvailableModules()
        {
            SetAvailableModules(null);
        }

        /// <summary>
        /// Order matters: the visibility pass uses Enabled values from before the license step.
        /// Example: the Inmeter item is disabled in the designer, so the first call hides it even
        /// when licensed and enables it, and the next call, for example after opening a file, makes
        /// it visible.
        /// </summary>
        private void SetAvailableModules(Splash splash)
        {
            // initialize these items
            openFileToolStripMenuItem.Enabled = true;
            goToFrameToolStripMenuItem.Enabled = true;
            openStreamToolStripMenuItem.Enabled = true;
            newCameraConfiguraitonToolStripMenuItem.Enabled = true;
            if (_controller != null)
            {
                annotatiesToolStripMenuItem.Enabled = true;
                layerManagerToolStripMenuItem.Enabled = true;
            }
            foreach (ToolStripMenuItem item in menuStrip1.Items)
            {
                MakeMenuGroupsVisible(item);
            }
            // set licensed items on/off
            annotatiesToolStripMenuItem.Enabled = _controller.License != null && _controller.License.HasModule("Telviren.MoviePlayer.Annotations");
            layerManagerToolStripMenuItem.Enabled = _controller.License != null && _controller.License.HasModule("Telviren.MoviePlayer.LayerManager");
            inmeterToolStripMenuItem.Enabled = _controller.License != null && _controller.License.HasModule("Telviren.MoviePlayer.InMeter");
            iRColorImagingToolStripMenuItem.Enabled = _controller.License != null && _controller.License.HasModule("Telviren.MoviePlayer.IRColorImaging");
            // These two items are shown or hidden directly by license, overriding what the
            // visibility pass decided.
            renderHeightToolStripMenuItem.Visible = _controller.License != null && _controller.License.HasModule("Telviren.MoviePlayer.HeightProfiler");
            nclickMeasurementToolStripMenuItem.Visible = _controller.License != null && _controller.License.HasModule("Telviren.MoviePlayer.Annotations");
            surfaceMeasurementToolStripMenuItem.Enabled = _controller.License != null && _controller.License.HasModule("Telviren.MoviePlayer.Core");
            orthoProjectionToolStripMenuItem.Enabled = _controller.License != null && _controller.License.HasModule("Telviren.MoviePlayer.Core");
            recordingMergingToolStripMenuItem.Enabled = _controller.License != null && _controller.License.HasModule("Telviren.MoviePlayer.RecordingMerging");
            // hide
            betaToolStripMenuItem.Visible = false;
            viewControlToolStripMenuItem.Visible = false;
        }

        private void uploadFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            UploadFile uf = new UploadFile(_controller);
            uf.ShowDialog();
        }
        
        private void streamToVirtualCameraDeviceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The sender is the item added in the constructor, already flipped by CheckOnClick.
            if (_setVirtualCamEvent != null)
                _setVirtualCamEvent(((ToolStripMenuItem)sender).Checked);
        }

        private void summaryBuilderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            RecordingSummaryBuilderDialog builder = new RecordingSummaryBuilderDialog();
            builder.ShowDialog();
        }

        private void surfaceMeasurementToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
        {
            bool toggled = _controller.VisualizersManager.ShowHideVisualizer(typeof(SurfaceMeasurementControl), "Telviren.MoviePlayer.Core", surfaceMeasurementToolStripMenuItem.Checked);
            if (!toggled)
                surfaceMeasurementToolStripMenuItem.Checked = !surfaceMeasurementToolStripMenuItem.Checked;
        }
        private void surfToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (EnableSiftExtraction != null)
                EnableSiftExtraction(sender, surfToolStripMenuItem.Checked);
        }

        private void toolStripMenuItem1_Click(object sender, EventArgs e)
        {
            TelvirenProjectBuilderDialog helper = new TelvirenProjectBuilderDialog();
            helper.ShowDialog();
        }

        /// <summary>
        /// Rebuilds the submenu in stored order, so the most recently added path comes first.
        /// </summary>
        private void UpdateMRUMenu()
        {
            recentFilesToolStripMenuItem.DropDownItems.Clear();
            foreach (string filename in Properties.Settings.Default.Mru)
            {
                recentFilesToolStripMenuItem.DropDownItems.Add(filename);
            }
        }

        private void updateWorker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // Chooses the update manifest by process bitness: a pointer size of 8 bytes means
            // 64-bit. Example: base URL plus "64/update.xml" in a 64-bit process, otherwise
            // "32/update.xml".
            bool Is64BitProcess = (System.IntPtr.Size == 8);
            AutoUpdater.Start(Properties.Settings.Default.UpdateURL + (Is64BitProcess?"64":"32") + "/update.xml", true);

            while (!AutoUpdater.CheckIsReady) ;
        }

        private void updateWorker_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread once DoWork returns; closes the progress form, then reports
            // whether an update exists.
            _updateProgressForm.Close();
            if (AutoUpdater.UpdateIsAvailable == false)
                MessageBox.Show("No update available", "No update available", MessageBoxButtons.OK);
            else
                MessageBox.Show(AutoUpdater.Status, "Update available", MessageBoxButtons.OK);
        }

        private void userHelpToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string path = BaseApplication.Properties.Settings.Default.HelpfileURL;
            // Opens the configured help location through the shell with its default handler.
            System.Diagnostics.Process.Start(path);
        }

        private void videoExportToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_setVideoExportEvent != null)
                _setVideoExportEvent(videoExportToolStripMenuItem.Checked);
        }

        private void videoOptionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Passes the View lock item's state as the "view_lock" render parameter, only for views
        /// that support render modes.
        /// </summary>
        private void viewLockToolStripMenuItem_CheckStateChanged(object sender, EventArgs e)
        {
            // Only views supporting render modes get the "view_lock" flag; BaseController.Display
            // must not be null.
            if (BaseController.Display.View is ISupportRenderModes)
            {
                ISupportRenderModes view = BaseController.Display.View as ISupportRenderModes;
                view.SetRenderParameters("view_lock", toolStripMenuItem4.CheckState == CheckState.Checked);
            }
        }

        /// <summary>
        /// Matches only top-level items of the Modules menu, by Text or Tag against the visualizer
        /// name, ignoring case. For items handled through CheckStateChanged, a changed check here
        /// also calls ShowHideVisualizer with the new state; Click items are only re-checked.
        /// </summary>
        void visualizersManager_VisualizerToggled(object sender, VisualizerToggledEventArgs e)
        {
            // just put checkmark for default named ones,
            // others should use the tag to indicate which one it refers to
            foreach (var menu in gISToolStripMenuItem.DropDownItems.OfType<ToolStripMenuItem>())
            {
                if ((menu.Text.Equals(e.Visualizer.VisualizerName, StringComparison.OrdinalIgnoreCase)) ||
                    (menu.Tag != null && menu.Tag.ToString().Equals(e.Visualizer.VisualizerName, StringComparison.OrdinalIgnoreCase)))
                {
                    menu.Checked = e.Toggled;
                }
            }
        }

        #endregion Private methods

        private void metricToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The checkmarks move only when the setting was saved.
            if (SaveUnits("metric"))
            {
                metricToolStripMenuItem.Checked = true;
                imperialToolStripMenuItem.Checked = false;
            }
        }

        private void imperialToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (SaveUnits("imperial"))
            {
                metricToolStripMenuItem.Checked = false;
                imperialToolStripMenuItem.Checked = true;
            }
        }

        /// <summary>
        /// Writes the units key into the executable's configuration file; the constructor reads it
        /// only at start-up, hence the restart notice on success.
        /// </summary>
        private bool SaveUnits(string units)
        {
            bool success = false;
            try
            {
                Configuration cfg = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                var settings = cfg.AppSettings.Settings;
                // A configuration without a units key gives null here; the resulting exception
                // lands in the general catch, which shows its text.
                settings["units"].Value = units;
                cfg.Save(ConfigurationSaveMode.Modified);
                success = true;
            }
            catch (UnauthorizedAccessException ex) //Occurs when started in a non admin session
            {
                // Both access and configuration errors show the same administrator-rights message
                // and return false.
                MessageBox.Show("Changing Units requires Administrator rights.");
            }
            catch (ConfigurationErrorsException ex) 
            {
                MessageBox.Show("Changing Units requires Administrator rights.");
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            if (success)
            {
                MessageBox.Show("You must restart the Telviren MoviePlayer in order to see the unit changes.");
            }
            return success;
        }

        private void skipOnErrorToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Runs on Click, after CheckOnClick has flipped the item, so the controller gets the
            // new state; setting Checked in the constructor does not reach here.
            BaseController.SkipOnError = skipOnErrorToolStripMenuItem.Checked;
        }
    }
}
