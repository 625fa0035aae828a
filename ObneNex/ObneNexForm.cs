/*
 * Main application window that adds camera-view controls and a modal progress display on top of
 * the base application form. The injected constructor builds the designer layout and hooks the
 * keyboard manager into the control tree. It also adds a checkable "Immersive view builder" menu
 * item whose state follows the controller's toggle event and is passed on to
 * ShowCameraControlsEvent subscribers. ShowProgress can be called from any thread and moves itself
 * onto the UI thread before opening or closing the progress dialog.
 */
using BaseApplication;
using Core.Controllers.AlsaLia;
using Core.Displays.Interfaces;
using Core.Layers.Interfaces;
using Core.Visualizers.Interfaces;
using ObneNex.Interfaces;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using WorkFlow.Operators.Vision; // Do not remove!

namespace ObneNex
{
    /// <summary>
    /// Receives the new checked state of the camera-controls menu item.
    /// </summary>
    public delegate void ShowCameraControlsDelegate(bool value);

    public partial class ObneNexForm : BaseApplication.BaseApplicationForm
    {
        public event ShowCameraControlsDelegate ShowCameraControlsEvent;

        /// <summary>
        /// Created once with the form and reused for every progress run.
        /// </summary>
        private ProgressForm _progressForm = new ProgressForm();

        private ToolStripMenuItem _showCameraControlsToolStripMenuItem;
        private ToolStripMenuItem _showCameraConfigToolStripMenuItem;

        private ObneNex.Interfaces.IKeyboardManager _keyboardManager;

        private readonly MessageWindow _messageWindow;

        #region Constructors

        /// <summary>
        /// Leaves every field except the progress form unset, so only the designer should use it.
        /// </summary>
        [Obsolete("Do not use. Only here for the visual studio designer")]
        public ObneNexForm()
        {
            // public ctor dummy - for designer
        }
        
        /// <summary>
        /// this ctor is called in the init phase, so the layer manager and other external objects are not existent yet!
        /// </summary>
        /// <param name="visualizersManager"></param>
        /// <param name="controller"></param>
        public ObneNexForm(IVisualizersManager visualizersManager, AlsaLia controller) :
            base(visualizersManager, controller)
        {
            
        }

        // <summary>
        // true ctor come to us per dependency injection, now all external objects are existent
        // </summary>
        // <param name="visualizersManager"></param>
        // <param name="controller"></param>
        // <param name="display"></param>
        // <param name="map"></param>
        // <param name="layermanager"></param>
        public ObneNexForm(ObneNexController controller, IPlayerControl display, IMap map, 
            IEditLayerManager layermanager, IVisualizersManager visualizersManager, IKeyboardManager keyboardManager, IGLInitializer glInitializer)
            : base(controller, display, map, layermanager, visualizersManager)
        {
            // Must run first so the designer-built controls exist before the keyboard manager
            // walks the control tree.
            InitializeComponent();

            _messageWindow = new MessageWindow(controller);
            _keyboardManager = keyboardManager;
            // Only controls already in the tree get bound here; visualizers loaded later are bound
            // in visualizersManager_VisualizerLoaded.
            keyboardManager.BindToControlTree(this);

            visualizersManager.VisualizerLoaded += visualizersManager_VisualizerLoaded;

            _showCameraControlsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            _showCameraControlsToolStripMenuItem.Name = "_showCameraControlsToolStripMenuItem";
            _showCameraControlsToolStripMenuItem.Size = new System.Drawing.Size(195, 22);
            _showCameraControlsToolStripMenuItem.Text = "Immersive view builder";
            // With CheckOnClick, Checked flips before Click is raised, so the click handler
            // forwards the new state.
            _showCameraControlsToolStripMenuItem.CheckOnClick = true;
            _showCameraControlsToolStripMenuItem.Click += new System.EventHandler(showCameraControlsToolStripMenuItem_Click);
            gISToolStripMenuItem.DropDownItems.Add(_showCameraControlsToolStripMenuItem);

            _showCameraConfigToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            _showCameraConfigToolStripMenuItem.Name = "_showCameraConfigToolStripMenuItem";
            _showCameraConfigToolStripMenuItem.Size = new System.Drawing.Size(195, 22);
            _showCameraConfigToolStripMenuItem.Text = "Show Camera Config";

            controller.ImmersiveViewWindowToggled += controller_ImmersiveViewWindowToggled;
        }

        void visualizersManager_VisualizerLoaded(object sender, VisualizerLoadedEventArgs e)
        {
            var control = e.Visualizer as Control;
            if (control != null)
            {
                // Only layer manager visualizers get keyboard bindings; any other visualizer, or
                // one that is not a Control, is ignored.
                if(control is Core.Visualizers.LayerManager.LayerManagerControl)
                    _keyboardManager.BindToControlTree(control);
            }
        }

        void controller_ImmersiveViewWindowToggled(object sender, WindowToggledEventArgs e)
        {
            // Setting Checked from code does not raise Click, so syncing with the controller does
            // not fire ShowCameraControlsEvent back.
            _showCameraControlsToolStripMenuItem.Checked = e.Toggled;
        }

        void showCameraControlsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if(ShowCameraControlsEvent != null)
                ShowCameraControlsEvent(_showCameraControlsToolStripMenuItem.Checked);
        }

        #endregion

        protected override void OnLoad(EventArgs e)
        {
 	         base.OnLoad(e);

             // The item is usable only when a license is loaded and includes the immersive view
             // builder module; otherwise it stays disabled.
             _showCameraControlsToolStripMenuItem.Enabled = BaseController.License != null && BaseController.License.HasModule("Telviren.MoviePlayer.ImmersiveViewBuilder");
        }

        internal void ShowProgress(ProgressChangedEventArgs args)
        {
            string text;

            // When called off the UI thread, the method queues itself on the UI thread without
            // waiting and returns.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action(() =>
                    {
                        this.ShowProgress(args);
                    }));
                return;
            }

            // Percentages of 100 or more, or below zero, end the run, e.g. 100 or -1 close the
            // dialog while 40 shows or updates it.
            if (args.ProgressPercentage >= 100 || args.ProgressPercentage < 0)
            {
                if (_progressForm.Visible)
                {
                    _progressForm.Close();
                }
            }
            else
            {
                if (!_progressForm.Visible)
                    _progressForm.ShowDialog(this);

                // Falls back to the default message when UserState is not a string or is an empty
                // one.
                text = args.UserState as string;

                _progressForm.Progress = args.ProgressPercentage;
                _progressForm.Message = String.IsNullOrEmpty(text) ? "Please wait..." : text;
            }
        }
    }
}
