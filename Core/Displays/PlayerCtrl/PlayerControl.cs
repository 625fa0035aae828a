/*
 * Wraps a 3D generic view with playback buttons, a frame slider and a status strip, and turns
 * clicks, key presses and slider drags into events that an outer player subscribes to. Most
 * buttons only raise their event; Play, Reverse play and Pause also record the play direction in
 * _displayStatus, which the space and arrow keys read to decide between pausing, resuming or
 * changing speed. The outer player pushes state back in through SetVideoRange, SetVideoIndex,
 * UpdateStatusStrip and the button style methods, each of which moves to the UI thread when called
 * from another one. The _updateVideoIndexValue flag links both directions: while the user holds
 * the slider, outside updates are ignored and slider changes are reported instead. Several members
 * are virtual hooks that do nothing here and are meant for a derived player.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Globalization;
using System.Text.RegularExpressions;
using OpenTK;
using Core.Displays.Interfaces;
using Core.Utils.Types;
using Core.Models.Types;
using Core.Displays.PlayerCtrl.Properties;
using System.IO;
using System.Drawing;
using ObneNex.Interfaces;
using Core.Views.Interfaces;
using Core.Layers.Interfaces;

namespace Core.Displays.PlayerCtrl
{
    /// <summary>
    /// Player control with the playback controls, the frame
    /// slider and the status strip around a generic view.
    /// </summary>
    public partial class PlayerControl : UserControl, IPlayerControl, ICanRenderLayers, ISupportCameraServerConfiguration, ISupportCaptureScreen
    {

        #region DllImports

        /// <summary>
        /// Called here only with IntPtr.Zero as the handle; the value read is what
        /// InnerAudioEnabled writes back after muting.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("winmm.dll")]
        public static extern int waveOutGetVolume(IntPtr hwo, out uint dwVolume);

        [System.Runtime.InteropServices.DllImport("winmm.dll")]
        public static extern int waveOutSetVolume(IntPtr hwo, uint dwVolume);

        #endregion

        #region Delegates

        /// <summary>
        /// These delegates match the private worker methods so Control.Invoke and BeginInvoke can
        /// run them on the UI thread with their arguments passed in an object array.
        /// </summary>
        private delegate void SetVideoSliderDelegate(int index);
        /// <summary>
        /// Arguments match by position: UpdateStatusStrip passes roll before pitch into the slots
        /// named pitch and roll here, and UpdateStatusStripImpl reads them as roll then pitch, so
        /// each value lands where it is read.
        /// </summary>
        private delegate void UpdateStatusStripDelegate(double latitude, double longitude, double altitude, DateTime travelDate, int frameNr, string nmea, double pitch, double roll, double yaw, Dictionary <int, string> errors);
        private delegate void SetPlayerControlButtonsDelegate(bool enabled);
        private delegate void SetButtonStatus4LiveStreamModeDelegate(bool enabled);
        
        #endregion

        #region Fields

        /// <summary>
        /// Used to indicate if the frame index
        /// should change the value of the 
        /// frameindex slider. This is needed
        /// if dragging the slider happens and
        /// is active.
        /// </summary>
        protected bool _updateVideoIndexValue = true;
        /// <summary>
        /// Target number of tick marks on the frame slider; UpdateSlider divides the frame maximum
        /// by it, so a maximum of 1000 gives a tick every 10 frames.
        /// </summary>
        protected const int TICK_FREQUENCE = 100;
        /// <summary>
        /// Written only through EnableTilting in this class.
        /// </summary>
        protected bool _tiltEnabled = true;
        /// <summary>
        /// Changed only by the Play, Reverse play and Pause click handlers, which the keyboard
        /// paths also call; PlayPauseChanged and FrameSkip read it to choose their action.
        /// </summary>
        protected DisplayStatus _displayStatus = DisplayStatus.Pause;

        /// <summary>
        /// GetSupportedFileExtensions returns this same list instance, so a caller that edits the
        /// list edits this control's list.
        /// </summary>
        private readonly List<String> _supportedFileExtensions = new List<String>(new string[] { ".hsf", ".hif" });

        /// <summary>
        /// Set by SetVideoIndex and reset to 0 by StorageHasFinishedInitialization; slider drags do
        /// not update it.
        /// </summary>
        protected long _currentFrameNr = 0;
        /// <summary>
        /// Multiplier parsed from the speed dropdown text; it is 1 when the text holds no number,
        /// as with Normal.
        /// </summary>
        protected double _playbackSpeed = 1;

        /// <summary>
        /// If you hit space to (un)pause, it should remember the last play direction of the video
        /// probably should be done by a stash(push, pop), but this is quick and dirty
        /// can be used for other things than play/pause as well, if this display status is managed
        /// if used for other reasons, rename this
        /// </summary>
        protected DisplayStatus _oldDisplayStatus = DisplayStatus.PlayForward;
        private ILayerRendererManager _rendererManager;
        /// <summary>
        /// Wave-out volume saved before muting and written back when unmuting; it is first filled
        /// in the constructor.
        /// </summary>
        private uint currentVolume = 0;
        /// <summary>
        /// Backing field for AudioEnabled; true means InnerAudioEnabled has set the wave-out volume
        /// to zero.
        /// </summary>
        private bool _audioEnabled;

        protected System.Windows.Forms.ToolStripMenuItem _mainForm_optiesToolStripMenuItem = null;

        #endregion

        #region Events

        /// <summary>
        /// Raised by ShowToolStrip and HideToolStrip with the strip and its new visibility.
        /// </summary>
        public event EventHandler<ToolStripToggledEventArgs> ToolStripToggled;
        /// <summary>
        /// Raised from OnLoad; items a handler puts in the args are appended to the toolbar,
        /// disabled, and from then on follow the enable methods.
        /// </summary>
        public event EventHandler<InjectToolStripMenuItemsEventArgs> InjectToolStripMenuItems;

        #endregion

        #region IPlayerControl Members

        /// <summary>
        /// Passes through to View3D, so it needs the genericView that the constructor creates.
        /// </summary>
        public ILayerRendererProvider RendererProvider
        {
            get { return View3D.RendererProvider; }
        }

        public Core.Views.OpenGL.GenericView View3D
        {
            get { return genericView; }
        }

        public Core.Views.Interfaces.IView View
        {
            get { return genericView; }
        }

        /// <summary>
        /// Button, key and slider handlers raise the events below after a null check, so with no
        /// subscriber a click does nothing beyond the _displayStatus update where one applies.
        /// </summary>
        public event PlayDelegate PlayEvent;

        public event GotoEndDelegate GotoEndEvent;

        public event GotoStartDelegate GotoStartEvent;

        public event HomeDelegate HomeEvent;

        public event PauseDelegate PauseEvent;

        public event ReversePlayDelegate ReversePlayEvent;

        public event EventHandler RewindEvent;

        public event EventHandler FastForwardEvent;

        public event StepBackDelegate StepBackEvent;

        public event StepForwardDelegate StepForwardEvent;

        public event ViewModeChangedDelegate ViewModeChangedEvent;

        public event VideoIndexChangedDelegate VideoIndexChangedEvent;

        public event ZoomInDelegate ZoomInEvent;

        public event ZoomOutDelegate ZoomOutEvent;

        public event BrightnessChangedDelegate BrightnessChangedEvent;

        public event GotoFrameDelegate GotoFrameEvent;

        public event TakeSnapShotDelegate TakeSnapShotEvent;

        public event SaveEquirectangleDelegate SaveEquirectangleEvent;

        public event PlaySpeedDelegate PlaySpeedEvent;

        public event RenderModeChangedDelegate RenderModeChangedEvent;

        public event AudioEnabledChangedDelegate AudioEnabledChangedEvent;

        public event LoadCameraServerConfigDelegate LoadCameraServerConfigEvent;

        public bool ShowCameraIndicator
        {
            // Reports false while no view exists; the setter does nothing in that case.
            get 
            {
                if (View == null)
                {
                    return false;
                }

                return View.ShowCameraIndicator;
            }

            set
            {
                if (View != null)
                {
                    View.ShowCameraIndicator = value;
                }
            }
        }

        /// <summary>
        /// Hands a camera image to the 3D view; a derived display may handle it otherwise.
        /// </summary>
        public virtual void NewImage(int camID, LordeTec lordeTec)
        {
            View3D.NewImage(camID, lordeTec);
        }

        /// <summary>
        /// Passes the whole batch to View3D in one call; being virtual, a derived player can take
        /// it over.
        /// </summary>
        public virtual void NewImages(List<Pair<int, LordeTec>> images)
        {
            View3D.NewImages(images);
        }
        #endregion

		
        /// <summary>
        /// Generate a generic viewer, this can be
        /// used if an other glview is needed
        /// </summary>
        private void GenerateGenericView(IFeatureSelectionManager selectionManager, ICursorManager cursorManager, IInMeterOptionsProvider optionsProvider, IScreenToWorldTransformation transformation,
            IToolsManager toolsManager, IPositionProvider positionProvider, IGLInitializer glInitializer)
        {           
            // Layout is suspended while the view is created and docked, so the control lays out
            // once at ResumeLayout and PerformLayout.
            SuspendLayout();
            
            genericView = new Core.Views.OpenGL.GenericView(selectionManager, cursorManager, optionsProvider, transformation, toolsManager, positionProvider, glInitializer);
            genericView.Dock = DockStyle.Fill;
            genericView.AutoSize = true;
            genericView.Location = new System.Drawing.Point(0, 55);
            genericView.Margin = new System.Windows.Forms.Padding(0);
            genericView.Name = "genericView";
            genericView.ShowCameraIndicator = false;
            genericView.Size = new System.Drawing.Size(1573, 436);
            genericView.TabIndex = 8;

            // Docked to fill displayContainer, the view takes the percentage-sized upper row of
            // the table layout, above the 71-pixel slider and status panel.
            displayContainer.Controls.Add(genericView);
            ResumeLayout(false);
            PerformLayout ();
        }

        /// <summary>
        /// Key codes 37 to 40 are Left, Up, Right and Down; PlayerControl_KeyUp passes only these
        /// to HandleKeys, so arrow keys reach it on key up as well as key down.
        /// </summary>
        private List<int> KEY_UP_PASS_FILTER = new List<int>(new Int32[] { 37, 38, 39, 40 });

        #region Public Methods

        public PlayerControl(IToolBarsManager toolBarsManager, IFeatureSelectionManager selectionManager, ICursorManager cursorManager, IInMeterOptionsProvider optionsProvider, IScreenToWorldTransformation transformation,
            IToolsManager toolsManager, IPositionProvider positionProvider, IGLInitializer glInitializer)
        {
            // InitializeComponent has to run first because every later step uses controls it
            // creates.
            InitializeComponent();
            // Mono's tool strip panel sizes itself as a flow of its strips at the current width,
            // while it keeps them in the rows of its first layout: it takes the height of its rows.
            toolStripContainer1.TopToolStripPanel.AutoSize = false;

            // The view must exist before the cursor manager receives its render control and before
            // key handlers are attached to it.
            GenerateGenericView(selectionManager, cursorManager, optionsProvider, transformation, toolsManager, positionProvider, glInitializer);
        
            cursorManager.AddCursorControl(genericView.GetRenderControl());

            // Fills the snapshot size dropdown from the settings, then sets the tooltips, which
            // also hooks the speed dropdown handler.
            PopuplateAvailableSnapShotSizes();
            SetToolTips();

            this.KeyDown += new KeyEventHandler(PlayerControl_KeyDown);
            this.KeyUp += new KeyEventHandler(PlayerControl_KeyUp);
            // Selecting Normal fires the speed dropdown handler, which sets _playbackSpeed to 1.
            this.tscbPlayerSpeed.SelectedIndex = this.tscbPlayerSpeed.FindString("Normal");

            // The virtual camera button and its separator start hidden, and nothing in this class
            // shows them again.
            this.tsbAddVirtualCam.Visible = false;
            this.toolStripSeparator4.Visible = false;

            // Key events from the view and the toolbar go to the same handlers, so shortcuts work
            // whichever of them has focus.
            this.genericView.KeyDown += new KeyEventHandler(PlayerControl_KeyDown);
            this.toolStrip1.KeyDown += new KeyEventHandler(PlayerControl_KeyDown);
            this.genericView.KeyUp += new KeyEventHandler(PlayerControl_KeyUp);
            this.toolStrip1.KeyUp += new KeyEventHandler(PlayerControl_KeyUp);
            // The start-up volume is saved so that unmuting before any mute restores it.
            PlayerControl.waveOutGetVolume(IntPtr.Zero, out currentVolume);
            // Brightness changes from the dropdown are passed on as BrightnessChangedEvent through
            // BrightnessControl_BrightnessChangedEvent.
            BrightnessDropdown dropdown = new BrightnessDropdown();
            brightnessDropdownButton.DropDown = dropdown;
            dropdown.BrightnessControl.BrightnessChangedEvent += BrightnessControl_BrightnessChangedEvent;
            // Hands the player toolbar to the toolbar manager and lets it float out of its panel.
            toolBarsManager.PlayerControlToolBar = this.toolStrip1;
            toolStripFloater1.SetCanFloat(this.toolStrip1, true);
        }

        #region Overrides

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Injected items get an InjectedTag so SetPlayControlButtons and
            // SetButtonStatus4LiveStreamMode can find them; they stay disabled until one of those
            // enables the buttons.
            if (InjectToolStripMenuItems != null)
            {
                InjectToolStripMenuItemsEventArgs args = new InjectToolStripMenuItemsEventArgs();
                InjectToolStripMenuItems(this, args);

                foreach (ToolStripItem item in args.Items)
                {
                    item.Tag = new InjectedTag();
                    item.Enabled = false;
                    toolStrip1.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// Relays the brightness and colour range without changing them.
        /// </summary>
        void BrightnessControl_BrightnessChangedEvent(double brightness, double colourMin, double colourMax)
        {
            if (BrightnessChangedEvent != null)
            {
                BrightnessChangedEvent(brightness, colourMin, colourMax);
            }
        }

        #endregion

        /// <summary>
        /// Presets the image of all buttons of the player
        /// </summary>
        public void DefaultButtonStyle()
        {
            // When called from another thread, the call is queued on the UI thread with
            // BeginInvoke and returns at once; the other button style methods use the same
            // pattern.
            if ( this.InvokeRequired == true )
            {
                this.BeginInvoke((System.Windows.Forms.MethodInvoker)delegate
                {
                    this.DefaultButtonStyle();
                });
                return;
            }
            // Restores the plain icons that PauseButtonStyle, PlayButtonStyle and
            // ReversePlayButtonStyle replace.
            this.tsbPause.Image = global::Core.Displays.PlayerCtrl.Properties.Resources.control_pause;
            this.tsbPlay.Image = global::Core.Displays.PlayerCtrl.Properties.Resources.control_right;
            this.tsbReversePlay.Image = global::Core.Displays.PlayerCtrl.Properties.Resources.control_left;
        }

        /// <summary>
        /// Adds a number of snapshot sizes to the quick select list that can be changed in the settings
        /// </summary>
        public void PopuplateAvailableSnapShotSizes()
        {
            // Each entry is read as width x height, so 1280x720 gives Size(1280, 720); an entry
            // without exactly one x, or with a part that is not a number, is skipped.
            foreach (String snapSize in Core.Views.OpenGL.GenericViewSettingsManager.AvailableSnapShotSizes)
            {
                String[] tokens = snapSize.Split('x');
                int width = 0, height = 0;

                if (tokens.Length == 2 && int.TryParse(tokens[0], out width) == true && int.TryParse(tokens[1], out height) == true)
                {
                    Size s = new Size(width, height);
                    // Adding text to the dropdown creates a menu item, and the cast relies on
                    // that.
                    ToolStripMenuItem menuItem = (ToolStripMenuItem)tsbTakeSnapShot.DropDown.Items.Add(snapSize);
                    
                    menuItem.CheckOnClick = false;
                    // The lambda captures this menuItem, so each item passes itself to
                    // TakeSnapShot_DropDownItemClicked.
                    menuItem.Click += (sender, args) => {
                        this.TakeSnapShot_DropDownItemClicked(menuItem);
                    };
                    // The Size in Tag is what TakeSnapShot_DropDownItemClicked writes to the
                    // settings.
                    menuItem.Tag = s;
                    // Only the entry equal to the stored snapshot size starts checked; if none
                    // matches, none is checked.
                    menuItem.Checked = Core.Views.OpenGL.GenericViewSettingsManager.SnapShotSize == s;
                }
            }
        }

        public void TakeSnapShot_DropDownItemClicked(ToolStripMenuItem checkedItem)
        {
            if (checkedItem != null)
            {
                // Works like a radio group: the clicked item is checked and all others are
                // unchecked.
                checkedItem.Checked = true;

                // The foreach casts every dropdown item to ToolStripMenuItem, which holds while
                // PopuplateAvailableSnapShotSizes is the only code adding to this dropdown.
                foreach (ToolStripMenuItem item in tsbTakeSnapShot.DropDown.Items)
                {
                    if (item != checkedItem)
                    {
                        item.Checked = false;
                    }
                }

                // An item without a Size tag changes only the check marks.
                if (checkedItem.Tag is Size)
                {
                    Core.Views.OpenGL.GenericViewSettingsManager.SnapShotSize = (Size)checkedItem.Tag;
                }
            }
        }


        /// <summary>
        /// Changes the appearance of the
        /// pause button
        /// </summary>
        public void PauseButtonStyle()
        {
            if (this.InvokeRequired == true)
            {
                this.BeginInvoke((System.Windows.Forms.MethodInvoker)delegate
                {
                    this.PauseButtonStyle();
                });
                return;
            }
            // The red stop icon marks the paused state until DefaultButtonStyle resets it.
            tsbPause.Image = global::Core.Displays.PlayerCtrl.Properties.Resources.control_stop_red;            
        }

        /// <summary>
        /// Changes the appearance of the
        /// Play button
        /// </summary>
        public void PlayButtonStyle()
        {
            if (this.InvokeRequired == true)
            {
                this.BeginInvoke((System.Windows.Forms.MethodInvoker)delegate
                {
                    this.PlayButtonStyle();
                });
                return;
            }
            // The green icon marks forward play until DefaultButtonStyle resets it.
            tsbPlay.Image = global::Core.Displays.PlayerCtrl.Properties.Resources.control_right_green; 
        }

        /// <summary>
        /// Changes the appearance of the
        /// ReversePlay button
        /// </summary>
        public void ReversePlayButtonStyle()
        {
            if (this.InvokeRequired == true)
            {
                this.BeginInvoke((System.Windows.Forms.MethodInvoker)delegate
                {
                    this.ReversePlayButtonStyle();
                });
                return;
            }
            // The green icon marks reverse play until DefaultButtonStyle resets it.
            tsbReversePlay.Image = global::Core.Displays.PlayerCtrl.Properties.Resources.control_left_green;
        }


        public void EnablePlayControlButtons(Boolean enable)
        {
            // Unlike the style methods, this uses a synchronous Invoke on the toolbar, so a worker
            // thread waits until the buttons are updated.
            if (this.toolStrip1.InvokeRequired == true)
            {
                var d = new SetPlayerControlButtonsDelegate(SetPlayControlButtons);
                this.toolStrip1.Invoke(d, new object[] { enable });
            }
            else
            {
                SetPlayControlButtons(enable);
            }          
        }

        public void EnableButtonStatus4LiveStreamMode(Boolean enable)
        {
            if (this.toolStrip1.InvokeRequired == true)
            {
                var d = new SetButtonStatus4LiveStreamModeDelegate(this.SetButtonStatus4LiveStreamMode);
                this.toolStrip1.Invoke(d, new object[] { enable });
            }
            else
            {
                SetButtonStatus4LiveStreamMode(enable);
            }
        }

        /// <summary>
        /// Reverse play stays enabled whatever enable is, and the mute button is left as it is,
        /// unlike in SetPlayControlButtons.
        /// </summary>
        private void SetButtonStatus4LiveStreamMode(Boolean enable)
        {
            tsbPlay.Enabled = enable;
            tsbStepBack.Enabled = enable;
            tsbStepForward.Enabled = enable;
            this.tscbPlayerSpeed.Enabled = enable;
            tsbPause.Enabled = enable;
            tsbRewind.Enabled = enable;
            tsbFastForward.Enabled = enable;
            tsbTakeSnapShot.Enabled = enable;
            tsbAddVirtualCam.Enabled = enable;
            tsbGotoFrame.Enabled = enable;
            tsbZoomIn.Enabled = enable;
            tsbZoomOut.Enabled = enable;
            this.tsbSaveEquirectangle.Enabled = enable;
            tsbReversePlay.Enabled = true;
            tscbViewMode.Enabled = enable;
            this.comboBoxSelectView.Enabled = enable;
            this.tscbPlayerSpeed.Enabled = enable;
            brightnessDropdownButton.Enabled = enable;

            // Injected toolbar items follow the same enabled state as the built-in ones.
            foreach (ToolStripItem item in this.toolStrip1.Items)
            {
                if (item.Tag is InjectedTag)
                {
                    item.Enabled = enable;
                }
            }
        }

        /// <summary>
        /// Enables or disables every playback, view and injected control together, the mute button
        /// included.
        /// </summary>
        private void SetPlayControlButtons(Boolean enable)
        {
            tsbPlay.Enabled = enable;           
            tsbPause.Enabled = enable;                  
            tsbZoomIn.Enabled = enable;
            tsbZoomOut.Enabled = enable;            
            tsbStepBack.Enabled = enable;
            tsbStepForward.Enabled = enable;
            tsbReversePlay.Enabled = enable;
            tsbRewind.Enabled = enable;
            tsbFastForward.Enabled = enable;            
            tsbGotoFrame.Enabled = enable;
            tsbTakeSnapShot.Enabled = enable;
            tsbAddVirtualCam.Enabled = enable;
            this.tsbSaveEquirectangle.Enabled = enable;
            this.tsbMuteAudio.Enabled = enable;
            this.tscbViewMode.Enabled = enable;
            this.comboBoxSelectView.Enabled = enable;
            this.tscbPlayerSpeed.Enabled = enable;
            brightnessDropdownButton.Enabled = enable;

            foreach (ToolStripItem item in this.toolStrip1.Items)
            {
                if (item.Tag is InjectedTag)
                {
                    item.Enabled = enable;
                }
            }
        }

        /// <summary>
        /// Sets the video index to a new location on the 
        /// framestrip, if the filtered index value
        /// has been set to true.
        /// </summary>
        /// <param name="index"></param>
        public void SetVideoIndex(long index)
        {
            // Skipped while the user holds the slider, so outside frame updates do not move the
            // thumb under the mouse.
            if (_updateVideoIndexValue == true)
            {
                // Invoke runs the update on the slider's thread and waits for it; for a range of 0
                // to 99, index 120 is ignored and leaves _currentFrameNr unchanged, while 42 moves
                // the thumb to 42.
                this.tbVideoIndex.Invoke( (MethodInvoker) delegate()
                {
                    if (this.tbVideoIndex.Minimum <= index && index <= this.tbVideoIndex.Maximum)
                    {
                        this.tbVideoIndex.Value = (int) index;
                        // Setting Value fires ValueChanged, but with the flag true
                        // tbVideoIndex_ValueChanged raises nothing, so these moves are not
                        // reported back.
                        _currentFrameNr = index;
                    }
                });            
            }
        }

        /// <summary>
        /// Sets the framestrip to a sertain framecount value 
        /// , if the filtered index value has been set to 
        /// true.
        /// </summary>
        /// <param name="range"></param>
        public void SetVideoRange(long range)
        {
            if (_updateVideoIndexValue == true)
            {
                // range is a frame count and the slider maximum is the last index: 500 frames give
                // a maximum of 499, and 0 frames give -1, which UpdateSlider treats as empty and
                // uses to disable the slider.
                long max = range - 1;
                // The slider is reset only when the maximum changes, so repeated calls with the
                // same count do nothing.
                if (max != this.tbVideoIndex.Maximum)
                {
                    UpdateVideoSliderInfo(max);
                }
            }
        }

        /// <summary>
        /// Invoked if the storage class finished loading
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        virtual public void StorageHasFinishedInitialization(object sender, EventArgs args)
        {
            // Puts the slider and frame counter back at frame 0 on the slider's thread; 0 is
            // inside the range because UpdateSlider always sets a minimum of 0.
            tbVideoIndex.Invoke((MethodInvoker)delegate()
                {
                    tbVideoIndex.Value = 0;
                    _currentFrameNr = 0;
                }
            );
        }
        #endregion

        /// <summary>
        /// Handle keystrokes, this function tries to handle all
        /// needed functions concering a differentiation in keystrokes.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HandleKeys(Object sender, KeyEventArgs e)
        {
            // Switches on the key code without modifiers, so Shift+1 also picks the first view
            // mode.
            switch (e.KeyValue)
            {
                case (int)System.Windows.Forms.Keys.D1:
                    // Digits 1 to 4 select view modes 0 to 3, listed in the tooltip as Spherical,
                    // Flat, Multiview and Panorama; tscbViewMode starts with no items, so the
                    // index must exist when the key is pressed or the combo box throws.
                    this.tscbViewMode.SelectedIndex = 0;
                    break;
                case (int)System.Windows.Forms.Keys.D2:
                    this.tscbViewMode.SelectedIndex = 1;
                    break;
                case (int)System.Windows.Forms.Keys.D3:
                    this.tscbViewMode.SelectedIndex = 2;
                    break;
                case (int)System.Windows.Forms.Keys.D4:
                    this.tscbViewMode.SelectedIndex = 3;
                    break;
                // Up and Down step one frame, the same as the step buttons.
                case (int)System.Windows.Forms.Keys.Up:
                    this.tsbStepForward_Click(null, null);
                    break;
                case (int)System.Windows.Forms.Keys.Down:
                    this.tsbStepBack_Click(null, null);
                    break;
                case (int)System.Windows.Forms.Keys.Space:
                    PlayPauseChanged();
                    break;
                // Right, Left and the > and < keys change speed and direction through FrameSkip
                // rather than moving by one frame.
                case (int)System.Windows.Forms.Keys.Right:
                    FrameSkip(1);
                    break;
                case (int)System.Windows.Forms.Keys.Left:
                    FrameSkip(-1);
                    break;
                case (int)System.Windows.Forms.Keys.OemPeriod:
                    FrameSkip(1);
                    break;
                case (int)System.Windows.Forms.Keys.Oemcomma:
                    FrameSkip(-1);
                    break;
            }
        }

        /// <summary>
        /// Translates the space key (un)pause function to a
        /// play pause or reverse play action.
        /// Does not properly function if used for (an)other event(s)
        /// </summary>
        private void PlayPauseChanged()
        {
            // The status before the toggle is kept so the next space press can resume in the same
            // direction.
            DisplayStatus oldStatus = _displayStatus;
            if (_displayStatus == DisplayStatus.Pause)
            {
                // Only a remembered PlayForward resumes forward play; any other remembered status,
                // Pause included, starts reverse play.
                if (_oldDisplayStatus == DisplayStatus.PlayForward)
                {
                    tsbPlay_Click(null, null);
                }
                else
                {
                    this.tsbReversePlay_Click(null, null);
                }
            }
            else
            {
                this.tsbPause_Click(null, null);
            }
            // Example: while playing backwards, space pauses and PlayBackwards is stored here; the
            // next space finds Pause with PlayBackwards remembered and calls reverse play.
            _oldDisplayStatus = oldStatus;
        }

  
        /// <summary>
        /// Translates the manual skipped frame number to the playercontrol.
        /// </summary>
        /// <param name="step"></param>
        private void FrameSkip(int step)
        {
            int playBackModeNegation = 1;
            // newIndex is the speed list index after the step: 0 is X 0.25, 2 is Normal, 7 is X
            // 32, and -1 means stepping below the slowest speed.
            int newIndex = this.tscbPlayerSpeed.SelectedIndex + step;

            // Stepping below X 0.25 while playing forward pauses, and so does stepping right from
            // X 0.25 while playing backwards; neither changes the selected speed.
            if ((newIndex == -1 && _displayStatus == DisplayStatus.PlayForward) || (newIndex == 1 && step == 1 && _displayStatus == DisplayStatus.PlayBackwards))
            {
                this.tsbPause_Click(null, null);
                return;
            }
            else if (newIndex >= 1 && _displayStatus == DisplayStatus.Pause)
            {
                // From pause, any step that lands on X 0.5 or faster starts forward play at the
                // current speed without changing the selection, Left from Normal included.
                this.tsbPlay_Click(null, null);
                return;
            }
            else if (newIndex == -1 && _displayStatus == DisplayStatus.Pause)
            {
                // From pause, Left at X 0.25 starts reverse play.
                this.tsbReversePlay_Click(null, null);
                return;
            }


            if (_displayStatus == DisplayStatus.PlayBackwards)
            {
                playBackModeNegation = -1;
                step *= playBackModeNegation;
            }

            // Otherwise the selection moves one place within the list bounds and fires the speed
            // handler: playing forward at Normal, Right selects X 2 and the speed becomes 2, while
            // at X 32 Right changes nothing.
            if (newIndex < this.tscbPlayerSpeed.Items.Count && newIndex > -1)
            {
                this.tscbPlayerSpeed.SelectedIndex = newIndex;
            }
        }

        /// <summary>
        /// Raises RenderModeChangedEvent when there are subscribers; being virtual, a derived class
        /// can act before or instead of that.
        /// </summary>
        protected virtual void OnRenderModeChanged(RenderMode newRenderMode)
        {
            if (RenderModeChangedEvent != null)
            {
                RenderModeChangedEvent(newRenderMode);
            }
        }

        /// <summary>
        /// First forwards the event to the corresponding HandleKeys function.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PlayerControl_KeyDown(Object sender, KeyEventArgs e)
        {
            HandleKeys(sender, e);
        }

        /// <summary>
        /// Updates the video slider information, the range which is
        /// at the most the size given in the videoslider.
        /// </summary>
        /// <param name="maxIndex"></param>
        protected void UpdateVideoSliderInfo(long maxIndex)
        {
            // Narrowed to int because the slider range is int.
            int maxIndex32 = (int) maxIndex;
            // From another thread the update runs through the slider's Invoke, and the caller
            // waits for it.
            if (this.tbVideoIndex.InvokeRequired == true)
            {
                var d = new SetVideoSliderDelegate(UpdateSlider);
                this.tbVideoIndex.Invoke(d, new object[]{ maxIndex32 });
            }
            else
            {
                UpdateSlider (maxIndex32);
            }

        }

         /// <summary>
        /// Updates the video slider information, the range which is
        /// at the most the size given in the videoslider.
        /// </summary>
        /// <param name="maxIndex"></param>
        private void UpdateSlider(int maxIndex)
        {
            //no files
            if (maxIndex < 0)
            {
                // A negative maximum means there are no frames, so the slider is disabled and held
                // at 0..0.
                tbVideoIndex.Enabled = false;
                tbVideoIndex.SetRange(0, 0);
                return;
            }
            else
            {
                tbVideoIndex.Enabled = true;
            }

            tbVideoIndex.SetRange(0, maxIndex);
            // Spacing keeps about TICK_FREQUENCE marks: a maximum of 1000 marks every 10 frames,
            // 150 marks every frame through integer division, and 100 or less marks every frame.
            if (maxIndex > TICK_FREQUENCE)
            {
                tbVideoIndex.TickFrequency = maxIndex / TICK_FREQUENCE;
            }
            else
            {
                tbVideoIndex.TickFrequency = 1;
            }
        }

        /// <summary>
        /// Updates the information in the statusstrip by using a
        /// dedicated delegate, satisfying threading reasons.
        /// </summary>
        /// <param name="latitude"></param>
        /// <param name="longitude"></param>
        /// <param name="travelDate"></param>
        /// <param name="frameNr"></param>
        /// <param name="nmea"></param>
        public void UpdateStatusStrip(double latitude, double longitude, double altitude, DateTime travelDate, int frameNr, string nmea, double roll, double pitch, double yaw, Dictionary<int, String> errors)
        {
            // Off the UI thread the delegate is queued on it with BeginInvoke.
            PlayerControl.UpdateStatusStripDelegate d = new PlayerControl.UpdateStatusStripDelegate(UpdateStatusStripImpl); // Kies functie.
            // The caller does not wait for the strip to change; on the UI thread the update runs
            // at once.
            if (this.InvokeRequired)
                this.BeginInvoke(d, latitude, longitude, altitude, travelDate, frameNr, nmea, roll, pitch, yaw, errors);
            else
                d.Invoke(latitude, longitude, altitude, travelDate, frameNr, nmea, roll, pitch, yaw, errors);
        }

        /// <summary>
        /// Updates the actual statusstrip information fields, done in  
        /// Invoke and BeginInvoke calls from this class.
        /// </summary>
        /// <param name="latitude"></param>
        /// <param name="longitude"></param>
        /// <param name="travelDate"></param>
        /// <param name="frameNr"></param>
        /// <param name="nmea"></param>
        public void UpdateStatusStripImpl(double latitude, double longitude, double altitude, DateTime travelDate, int frameNr, string nmea, double roll, double pitch, double yaw, Dictionary<int, String> errors)
        {
            try
            {
                // Coordinates use the invariant culture, so the decimal separator is always a
                // point: latitude 52.1234567 shows as 52.123457 and altitude 3.456 as 3.46.
                this.toolStripGPSStatusValue.Text = "GPS (Lat, Lon, Alt): " + latitude.ToString("0.000000", System.Globalization.CultureInfo.InvariantCulture) + ", " + longitude.ToString("0.000000", System.Globalization.CultureInfo.InvariantCulture) + ", " + altitude.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                this.toolStripGPSStatusValue.Text += "  (Roll, Pitch, Yaw): " + roll.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + ", " + pitch.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture) + ", " + yaw.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);

                // The date follows the current culture's short date format, while the time uses a
                // fixed 24-hour format with milliseconds.
                String dateString = "Date: " + travelDate.ToShortDateString() + " , Time: " + travelDate.ToString("HH:mm:ss.fff");
                this.toolStripDateTimeValue.Text = dateString;

                // When errors are present their count is appended, so frame 15 with two errors
                // reads Frame: 15 (!2).
                if (errors.Count > 0)
                {
                    this.toolStripFrameNr.Text = "Frame: " + "" + frameNr + " (!" + errors.Count + ")";
                } else {
                    this.toolStripFrameNr.Text = "Frame: " + frameNr.ToString();
                }

                // The nmea text is shown exactly as given in the last label.
                this.toolStripDistanceValue.Text = nmea;
            }
            catch (Exception e)
            {
                // Any failure, such as a null errors dictionary, keeps the fields already set and
                // puts the exception message in that last label.
                this.toolStripDistanceValue.Text = e.Message;
            }
        }

        public void EnableTilting(bool enable)
        {
            _tiltEnabled = enable;
        }

        public void SetToolTipText(Control control, string text)
        {
            toolTip1.SetToolTip(control, text);
        }

        public System.Collections.Generic.List<string> GetSupportedFileExtensions()
        {
            return _supportedFileExtensions;
        }

        #region Player filtered events

        #region Play speed dropdown

        private void tscbPlayerSpeed_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Parsing is handed to the virtual PlayerSpeedSelectedIndexChanged, so a derived
            // player can replace it.
            this.PlayerSpeedSelectedIndexChanged(this.tscbPlayerSpeed);
        }
        #endregion

        /// <summary>
        /// Handles the play event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tsbPlay_Click(object sender, EventArgs e)
        {
            // The event is raised before the status changes, so handlers still see the previous
            // _displayStatus.
            if (PlayEvent != null)
            {
                PlayEvent();
            }
            _displayStatus = DisplayStatus.PlayForward;
        }

        private void tsbStepBack_Click(object sender, EventArgs e)
        {
            if (StepBackEvent != null)
            {
                StepBackEvent();
            }
        }

        private void tsbStepForward_Click(object sender, EventArgs e)
        {
            if (StepForwardEvent != null)
            {
                StepForwardEvent();
            }
        }

        private void tsbReversePlay_Click(object sender, EventArgs e)
        {
            if (ReversePlayEvent != null)
            {
                ReversePlayEvent();
            }
            // PlayBackwards is recorded after the event; PlayPauseChanged and FrameSkip read it.
            _displayStatus = DisplayStatus.PlayBackwards;
        }

        private void tsbRewind_Click(object sender, EventArgs e)
        {
            if (RewindEvent != null)
            {
                // Rewind and fast forward pass this control as sender, unlike the parameterless
                // delegates of the other buttons.
                RewindEvent(this, EventArgs.Empty);
            }
        }

        private void tsbFastForward_Click(object sender, EventArgs e)
        {
            if (FastForwardEvent != null)
            {
                FastForwardEvent(this, EventArgs.Empty);
            }
        }

        private void tsbHome_Click(object sender, EventArgs e)
        {
            if (HomeEvent != null)
            {
                HomeEvent();
            }
        }

        private void tsbPause_Click(object sender, EventArgs e)
        {
            if (PauseEvent != null)
            {
                PauseEvent();
            }
            // The play direction is kept, so space goes on in it after the pause button.
            if (_displayStatus != DisplayStatus.Pause)
                _oldDisplayStatus = _displayStatus;
            _displayStatus = DisplayStatus.Pause;
        }

        private void tsbZoomIn_Click(object sender, EventArgs e)
        {
            if (ZoomInEvent != null)
            {
                ZoomInEvent();
            }

        }

        private void tsbZoomOut_Click(object sender, EventArgs e)
        {
            if (ZoomOutEvent != null)
            {
                ZoomOutEvent();
            }
        }

        private void tbVideoIndex_ValueChanged(object sender, EventArgs e)
        {
            // A value change becomes a VideoIndexChangedEvent only while the mouse holds the
            // slider; values set by SetVideoIndex or StorageHasFinishedInitialization raise
            // nothing here.
            if (_updateVideoIndexValue == false)
            {
                if (VideoIndexChangedEvent != null)
                {
                    VideoIndexChangedEvent(tbVideoIndex.Value);
                }
            }
        }


        /// <summary>
        /// Drag the video frame slider
        /// </summary>
        private void tbVideoIndex_MouseDown(object sender, MouseEventArgs e)
        {
            // Mouse down stops SetVideoIndex and SetVideoRange from changing the slider, and mouse
            // up allows them again.
            _updateVideoIndexValue = false;
        }

        private void tbVideoIndex_MouseUp(object sender, MouseEventArgs e)
        {
            _updateVideoIndexValue = true;
        }
        
        public Vector3 GetWorldPosition(int mouseX, int mouseY)
        {
            // Returns a zero vector for any mouse position.
            return new Vector3();
        }

        private void tbVideoIndex_Scroll(object sender, EventArgs e)
        {
            // Scroll reports every user move, by mouse or keyboard, whatever the value of
            // _updateVideoIndexValue.
            if (VideoIndexChangedEvent != null)
            {
                VideoIndexChangedEvent(tbVideoIndex.Value);
            }
        }

        public void AddLayerRenderer(ILayerRenderer layerRenderer)
        {
            // Renderers go straight to the view; this control keeps no list of its own.
            View3D.AddLayerRenderer(layerRenderer);
        }

        public void DeleteLayerRenderer(ILayerRenderer layerRenderer)
        {
        }

        public System.Collections.Generic.List<ILayerRenderer> GetLayerRenderers()
        {          
            // Returns a new empty list on each call.
            return new System.Collections.Generic.List<ILayerRenderer>(); 
        }

        public void RenderAll()
        {
            // Redraws through the view; RefreshDisplay does the same through the IView interface.
            View3D.RenderDisplay();
        }

        /// <summary>
        /// Overwritten (Useful implementations can be find in the ObneNex HIF player class) Updates the Following frame (Or previous frame).
        /// </summary>
        public virtual bool GetNextFrame()
        {
            // The base version reports that no frame was fetched.
            return false;
        }

        public virtual void PlayerSpeedSelectedIndexChanged(ToolStripComboBox playerSpeed)
        {
            // Takes the first run of digits and points from the item text: X 0.25 gives 0.25, X 32
            // gives 32, and Normal has none, so the speed falls back to 1.
            Regex regex = new Regex(@".*?([0-9.]+)");
            Match speed = regex.Match(playerSpeed.SelectedItem.ToString());

            // Parsed with the invariant culture, so the point is read as a decimal separator on
            // any locale.
            _playbackSpeed = (speed.Success) ? Double.Parse(speed.Groups[1].Value, CultureInfo.InvariantCulture) : 1;
            if (PlaySpeedEvent != null)
            {
                PlaySpeedEvent(_playbackSpeed);
            }
        }
        #endregion

        #region Player unfiltered events

        /// <summary>
        /// Overwritten
        /// </summary>
        public virtual void TakeSnapShot()
        {
        }

        /// <summary>
        /// Overwritten (Useful implementations are found in the ObneNex HIF player class)
        /// </summary>
        virtual public void tsbAddVirtualCam_Click(object sender, EventArgs e)
        {
        }

        private void tsbTakeSnapShot_Click(object sender, EventArgs e)
        {
            if (TakeSnapShotEvent != null)
            {
                // Only the button part raises this event; the arrow part opens the list of
                // snapshot sizes.
                TakeSnapShotEvent();
            }
        }

        /// <summary>
        /// Refreshes the display by means of a repaint event
        /// </summary>
        public void RefreshDisplay()
        {
            // Reaches the same genericView through the IView interface.
            View.RenderDisplay();
        }

        public void Close()
        {
        }

        /// <summary>
        /// Overwritten ( Useful implementations can be found in the ObneNex HIF player class) Sets the play direction to backwards play.
        /// </summary>
        virtual public void ReversePlay()
        {
        }

        /// <summary>
        /// Overwritten. ICametaListener API, useful implementations can be found in the ObneNex HIF player class )
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="buttonStatus"></param>
        virtual public void SetLiveStreamMode(Boolean mode, Boolean buttonStatus)
        {
        }

        /// <summary>
        /// Overwritten (Useful implementations can be found in the ObneNex HIF player class)
        /// Updates the current frame and display, should
        /// be ignored from any of the display question.
        /// </summary>
        virtual public void UpdateScreen()
        {

        }

        /// <summary>
        /// Overwritten (Useful implementations can be found in the ObneNex HIF player class)
        /// </summary>
        /// <param name="worldPosition"></param>
        /// <returns></returns>
        virtual public ClickInfo CalculatePixelIndex(Vector3 worldPosition)
        {
            //Construct a new ClickInfo-object to return.
            return new ClickInfo();
        }
        #endregion

        #region ICameraServerConfigListener methods

        virtual public void RefreshDisplay(CameraServerConfiguration config)
        {
            // Re-renders the view with the given configuration.
            this.View3D.ReRender(config);
        }

        #endregion

        private void tscbViewMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ViewModeChangedEvent != null)
            {
                // Passes the selected item's text, so subscribers match on the names shown in the
                // mode list.
                ViewModeChangedEvent(tscbViewMode.SelectedItem.ToString());
            }
        }

        private void tsbGotoFrame_Click(object sender, EventArgs e)
        {
            if (GotoFrameEvent != null)
            {
                GotoFrameEvent();
            }
        }

        public void SetCameraServerConfiguration(CameraServerConfiguration config)
        {
            // The view takes the configuration only if it implements
            // ISupportCameraServerConfiguration; otherwise the call has no effect.
            ISupportCameraServerConfiguration supportsView = this.View3D as ISupportCameraServerConfiguration;

            if (supportsView != null)
            {
                supportsView.SetCameraServerConfiguration(config);
            }
        }

        public void ReloadCameraServerConfigurationGlobalParameters()
        {
            ISupportCameraServerConfiguration supportsView = this.View3D as ISupportCameraServerConfiguration;

            if (supportsView != null)
            {
                supportsView.ReloadCameraServerConfigurationGlobalParameters();
            }
        }

        public Bitmap CaptureScreen()
        {
            // Returns null when no view exists.
            if (this.View3D != null)
            {
                return this.View3D.CaptureScreen();
            }

            return null;
        }

        private void tsbSaveEquirectangle_Click(object sender, EventArgs e)
        {
            if (SaveEquirectangleEvent != null)
            {
                SaveEquirectangleEvent();
            }
        }

        private void PlayerControl_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
           
        }

        private void PlayerControl_KeyUp(object sender, KeyEventArgs e)
        {
            if (KEY_UP_PASS_FILTER.Contains(e.KeyValue))
            {
                HandleKeys(sender, e);
            }
        }

        private void SetToolTips()
        {
            // The tooltips list the keyboard shortcuts that HandleKeys handles.
            tscbPlayerSpeed.ToolTipText = "Adjust the Direction and Playspeed:" + Environment.NewLine;
            tscbPlayerSpeed.ToolTipText += " < or ArrowLeft " + Environment.NewLine;
            tscbPlayerSpeed.ToolTipText += " > or ArrowRight " + Environment.NewLine;
            tscbPlayerSpeed.SelectedIndexChanged += new EventHandler(tscbPlayerSpeed_SelectedIndexChanged);

            tscbViewMode.ToolTipText = "Set the Current View Mode:" + Environment.NewLine;
            tscbViewMode.ToolTipText += "Shortcuts " + Environment.NewLine;
            tscbViewMode.ToolTipText += "1 : Spherical" + Environment.NewLine;
            tscbViewMode.ToolTipText += "2 : Flat" + Environment.NewLine;
            tscbViewMode.ToolTipText += "3 : Multiview" + Environment.NewLine;
            tscbViewMode.ToolTipText += "4 : Panorama" + Environment.NewLine;

            // The step buttons show images only, so their Text is what appears on hover.
            tsbStepForward.Text = "Step forward:" + Environment.NewLine;
            tsbStepForward.Text += "Shortcut, ArrowUp";

            tsbStepBack.Text = "Step backward:" + Environment.NewLine;
            tsbStepBack.Text += "Shortcut, ArrowDown";
        }

        private void tsbMuteAudio_Click(object sender, EventArgs e)
        {
            // Toggles AudioEnabled, whose setter changes the volume and raises the event.
            if (this.AudioEnabled)
            {
                this.AudioEnabled = false;
            }
            else
            {
                this.AudioEnabled = true;
            }
        }

        public bool AudioEnabled
        {
            get
            {
                return _audioEnabled;
            }
            set
            {
                // The setter applies the value and raises AudioEnabledChangedEvent even when the
                // value is unchanged.
                _audioEnabled = value;
                InnerAudioEnabled(value);
                if (AudioEnabledChangedEvent != null)
                {
                    AudioEnabledChangedEvent(value);
                }
            }
        }

        private void InnerAudioEnabled(bool enable)
        {
            // Reuses the bool delegate of the button methods to run on the UI thread; Invoke makes
            // the setter wait for the volume change.
            if (this.InvokeRequired)
            {
                this.Invoke(new SetPlayerControlButtonsDelegate(this.InnerAudioEnabled), enable);
                return;
            }

            // True saves the current wave-out volume, sets it to zero and shows the crossed-out
            // speaker; false writes the saved volume back and shows the plain one. Two true calls
            // in a row save the zero volume, so the later restore stays at zero.
            if (enable)
            {
                PlayerControl.waveOutGetVolume(IntPtr.Zero, out currentVolume);
                PlayerControl.waveOutSetVolume(IntPtr.Zero, 0);
                tsbMuteAudio.Image = global::Core.Displays.PlayerCtrl.Properties.Resources.loudspeaker_delete;
            }
            else
            {
                PlayerControl.waveOutSetVolume(IntPtr.Zero, currentVolume);
                tsbMuteAudio.Image = global::Core.Displays.PlayerCtrl.Properties.Resources.loudspeaker;
            }
            // Invalidate makes the button repaint with its new image.
            this.tsbMuteAudio.Invalidate();
        }

        public void AddCameraConfigsToSelectView(List<FileInfo> views)
        {
            if (this.InvokeRequired)
            {
                // BeginInvoke queues the call on the UI thread with the same list, and the caller
                // does not wait.
                this.BeginInvoke(new Action(() => AddCameraConfigsToSelectView(views)));
            }
            else
            {
                BindingSource bindingSource = new BindingSource();
                List<Pair<FileInfo, string>> sources = new List<Pair<FileInfo, string>>();

                // Only a first file named setup.hsf is labelled Default; every other file is shown
                // by its name without extension, so front.hsf appears as front.
                for (int i = 0; i != views.Count; i++)
                {
                    FileInfo info = views[i];
                    if (i == 0 && info.Name == "setup.hsf")
                    {
                        sources.Add(new Pair<FileInfo, string>(info, "Default"));
                    }
                    else
                    {
                        sources.Add(new Pair<FileInfo, string>(info, Path.GetFileNameWithoutExtension(info.Name)));
                    }
                }

                bindingSource.DataSource = sources;

                // The combo box shows each pair's Second and returns its First, the FileInfo, as
                // SelectedValue.
                comboBoxSelectView.ComboBox.DisplayMember = "Second";
                comboBoxSelectView.ComboBox.ValueMember = "First";
                // The BindingSource wraps the new list, which replaces any earlier one.
                comboBoxSelectView.ComboBox.DataSource = bindingSource;
            }
        }

        private void comboBoxSelectView_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Configurations are read only when something subscribes to
            // LoadCameraServerConfigEvent.
            if (LoadCameraServerConfigEvent != null)
            {
                ToolStripComboBox comboBox = sender as ToolStripComboBox;
                FileInfo info = comboBox.ComboBox.SelectedValue as FileInfo;
                // A selection with no value, or whose file is no longer on disk, loads nothing.
                if (info != null && info.Exists)
                {
                    LoadCameraServerConfigEvent(CameraServerConfiguration.CreateFromFile(info.FullName));
                }
            }
        }

        public void ShowToolStrip(ToolStrip toolStrip, int index)
        {
            if (toolStrip == null)
            {
                return;
            }

            // A strip already in the top panel is not joined again, only made visible.
            if (!this.toolStripContainer1.TopToolStripPanel.Contains(toolStrip))
            {
                // The panel lays out its rows once the strip is in its row, as .NET's does after a
                // join: Mono's row, sizing the strip it takes, laid the panel out in between and then
                // put the strip back where the new row began (the panel's top, under the first bar).
                this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
                this.toolStripContainer1.TopToolStripPanel.Join(toolStrip, index);
                this.toolStripContainer1.TopToolStripPanel.ResumeLayout();
            }
            // Shown strips may float out of the panel, and the toggle event reports them as
            // visible.
            toolStrip.Visible = true;
            this.toolStripFloater1.SetCanFloat(toolStrip, true);
            if (this.ToolStripToggled != null)
            {
                this.ToolStripToggled(this, new ToolStripToggledEventArgs(toolStrip, true));
            }
        }

        public void HideToolStrip(ToolStrip toolStrip)
        {
            if (toolStrip == null)
            {
                return;
            }
            // Hiding leaves the strip in the panel, so a later ShowToolStrip only makes it visible
            // again.
            toolStrip.Visible = false;
            if (this.ToolStripToggled != null)
            {
                this.ToolStripToggled(this, new ToolStripToggledEventArgs(toolStrip, false));
            }
        }

        /// <summary>
        /// Marker type for toolbar items added through InjectToolStripMenuItems; the enable methods
        /// test for it to find those items.
        /// </summary>
        private class InjectedTag
        {

        }
    }
}
