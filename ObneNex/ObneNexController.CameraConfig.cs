/*
 * Builds a dockable "Camera Configuration" side panel of collapsible sections whose knobs and
 * checkboxes edit the orientation, translation and field of view of the selected camera windows in
 * `_cameraServerConfiguration`. After each edit it rebuilds the quads from the whole configuration
 * and re-renders. Before each edit the configuration is recorded in
 * `_cachedCameraServerConfiguration`, which Undo reads back and Save resets. IMU settings are
 * loaded from an "IMU.hsf" file beside `CurrentFile`, mirrored into an IMU control, and saved from
 * it; any change re-applies the yaw/pitch/roll correction of the last GPS pose.
 * `InitDockableCameraConfigControl` must run before the panel handlers fire, because they read the
 * knob groups, the selection checkboxes and `_cpa` that it creates; the remaining overrides pass
 * playback and brightness events to the display.
 */
using Telviren.SDK.Data.Types;
using Core.Maps.SMap;
using Core.Models.Types;
using Core.Utils.OpenGL;
using Core.Utils.Types;
using Core.Utils.UserControls;
using Core.Views.OpenGL;
using Core.Views.OpenGL.LayerRenderers;
using GeoAPI.Geometries;
using log4net;
using NetTopologySuite.Features;
using Ninject;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Core.Displays.PlayerCtrl;
using Core.Controllers.AlsaLia;
using Core.Displays.Interfaces;
using Core.Interfaces;
using Core.Layers.GenericOverlay;
using Core.Layers.Interfaces;
using Core.Layers.Types;
using Core.Layers.Utils;
using Core.Models.Interfaces;
using Core.Storage;
using Core.Utils.GenericHelpForms;
using Core.Utils.Gis;
using Core.Utils.HelperDialogs;
using Core.Utils.MeshGenerators;
using Core.Utils.Sessions;
using Core.Utils.ViewDirectionControl;
using Core.Views.BaseViews;
using Core.Views.Interfaces;
using Core.Visualizers.Annotations;
using Core.Visualizers.LayerManager;
using Core.Visualizers.NClickMeasurement;
using Core.Visualizers.OrthoProjection;
using Core.Visualizers.SensorData;
using Core.Visualizers.SurfaceMeasurement;
using Telviren.SDK.Interfaces;
using ObneNex.Interfaces;
using OpenTK;
using WeifenLuo.WinFormsUI.Docking;
using Timer = System.Windows.Forms.Timer;

#pragma warning disable 67

namespace ObneNex
{
    using CameraServerConfiguration = Core.Models.Types.CameraServerConfiguration;

    public partial class ObneNexController : AlsaLia, IObneNexController
    {
        #region Private Members

        #region IMU

        /// <summary>
        /// Copies one window's angles and translations into the two knob groups, showing 0 for any
        /// translation that is null. `UpdateGUI` calls it only when exactly one window is selected.
        /// </summary>
        private void UpdatePositionPanel(CameraWindow cw)
        {
            _positionControls.SetValue("yaw", (decimal)cw.MeshYaw);
            _positionControls.SetValue("pitch", (decimal)cw.MeshPitch);
            _positionControls.SetValue("roll", (decimal)cw.MeshRoll);
            _translationControls.SetValue("Tx", (decimal)(cw.TransformX ?? 0.0));
            _translationControls.SetValue("Ty", (decimal)(cw.TransformY ?? 0.0));
            _translationControls.SetValue("Tz", (decimal)(cw.TransformZ ?? 0.0));
        }

        /// <summary>
        /// Builds the "camera position" section with a rotation group and a translation group. Both
        /// groups start from the first camera window of the configuration, or from zero when there
        /// is none.
        /// </summary>
        public void InitCameraPositionPanel()
        {
            var cameraPosControl = new CollapsiblePanel();
            {
                cameraPosControl.HeaderText = "camera position";

                var posSettings = new List<LabelledKnobControlSettings>();
                var translationSettings = new List<LabelledKnobControlSettings>();

                var cyaw = 0.0M;
                var cpitch = 0.0M;
                var croll = 0.0M;
                var ctrX = 0.0M;
                var ctrY = 0.0M;
                var ctrZ = 0.0M;

                // With no configuration loaded, every knob keeps its zero start value and no
                // window data is read.
                if (_cameraServerConfiguration != null)
                {
                    // `SelectMany` flattens the windows of all servers in server order, so index 0
                    // is the first window of the first server that has any.
                    var cameraWindows =
                        _cameraServerConfiguration.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows).ToList();
                    if (cameraWindows.Count > 0)
                    {
                        cyaw = (decimal)cameraWindows[0].MeshYaw;
                        cpitch = (decimal)cameraWindows[0].MeshPitch;
                        croll = (decimal)cameraWindows[0].MeshRoll;
                        // A null `TransformX` starts the Tx knob at 0.0 rather than failing the
                        // decimal cast.
                        ctrX = (decimal)(cameraWindows[0].TransformX ?? 0.0);
                        ctrY = (decimal)(cameraWindows[0].TransformY ?? 0.0);
                        ctrZ = (decimal)(cameraWindows[0].TransformZ ?? 0.0);
                    }
                }

                // Yaw and roll span a full turn (-180 to 180) while pitch spans -90 to 90. Each
                // knob moves in 0.1 steps under the mouse, with ticks every 10 units.
                posSettings.Add(new LabelledKnobControlSettings()
                    {
                        Label = "yaw",
                        InitialValue = cyaw,
                        MinValue = -180.0M,
                        MaxValue = 180.0M,
                        MouseResolution = .1M,
                        TickSize = 10.0M
                    });

                posSettings.Add(new LabelledKnobControlSettings()
                    {
                        Label = "pitch",
                        InitialValue = cpitch,
                        MinValue = -90.0M,
                        MaxValue = 90.0M,
                        MouseResolution = .1M,
                        TickSize = 10.0M
                    });

                posSettings.Add(new LabelledKnobControlSettings()
                    {
                        Label = "roll",
                        InitialValue = croll,
                        MinValue = -180.0M,
                        MaxValue = 180.0M,
                        MouseResolution = .1M,
                        TickSize = 10.0M
                    });

                // The translation knobs reuse the ±180 range and the 0.1/10 step settings of the
                // angle knobs.
                translationSettings.Add(new LabelledKnobControlSettings()
                    {
                        Label = "Tx",
                        InitialValue = ctrX,
                        MinValue = -180.0M,
                        MaxValue = 180.0M,
                        MouseResolution = .1M,
                        TickSize = 10.0M
                    });

                translationSettings.Add(new LabelledKnobControlSettings()
                    {
                        Label = "Ty",
                        InitialValue = ctrY,
                        MinValue = -180.0M,
                        MaxValue = 180.0M,
                        MouseResolution = .1M,
                        TickSize = 10.0M
                    });

                translationSettings.Add(new LabelledKnobControlSettings()
                    {
                        Label = "Tz",
                        InitialValue = ctrZ,
                        MinValue = -180.0M,
                        MaxValue = 180.0M,
                        MouseResolution = .1M,
                        TickSize = 10.0M
                    });

                // Both groups feed the same handler, which tells the knobs apart by the label
                // string passed with the event.
                _positionControls = new GroupedLabelledKnobControl();
                _positionControls.Init(posSettings, 3);
                _positionControls.Location = new Point(0, 0);
                _positionControls.ValueChanged += cameraPosition_ValueChanged;

                _translationControls = new GroupedLabelledKnobControl();
                _translationControls.Init(translationSettings, 3);
                // Placing the translation group at y=110 stacks it below the rotation group inside
                // the 300×220 content area.
                _translationControls.Location = new Point(0, 110);
                _translationControls.ValueChanged += cameraPosition_ValueChanged;

                cameraPosControl.ContentPanel.Controls.Add(_positionControls);
                cameraPosControl.ContentPanel.Controls.Add(_translationControls);
                cameraPosControl.ContentSize = new Size(300, 220);
            }

            _cpa.AddItem(cameraPosControl);
        }

        /// <summary>
        /// Applies one changed knob to every selected window. The old configuration is recorded
        /// first so that Undo can return to it.
        /// </summary>
        private void cameraPosition_ValueChanged(object sender, string label)
        {
            if (_cameraServerConfiguration != null)
            {
                // This runs on every knob change, so dragging a knob records one cache entry per
                // value change.
                _cachedCameraServerConfiguration.Add(_cameraServerConfiguration);

                var cameraWindows = GetSelectedCameraWindows();
                foreach (var cw in cameraWindows)
                {
                    // The label picks the property; a label matching none of the cases leaves the
                    // window's values unchanged, though the mesh is still reset.
                    switch (label)
                    {
                        case "yaw":
                            // Knob values are decimals and are cast to double for the window. For
                            // example, a yaw knob at 12.3 sets `MeshYaw` to 12.3.
                            cw.MeshYaw = (double)_positionControls.Values[label];
                            break;
                        case "pitch":
                            cw.MeshPitch = (double)_positionControls.Values[label];
                            break;
                        case "roll":
                            cw.MeshRoll = (double)_positionControls.Values[label];
                            break;
                        case "Tx":
                            cw.TransformX = (double)_translationControls.Values[label];
                            break;
                        case "Ty":
                            cw.TransformY = (double)_translationControls.Values[label];
                            break;
                        case "Tz":
                            cw.TransformZ = (double)_translationControls.Values[label];
                            break;
                    }
                    // Resetting the mesh after the property change makes the window regenerate its
                    // geometry from the new angles or translation.
                    cw.ResetMesh(0);
                }
                // The quads are rebuilt from the whole configuration, not only from the edited
                // windows, before the view is redrawn.
                CreateAndSetQuads(_cameraServerConfiguration);
                Display.View.RenderDisplay();
            }
        }
        
        /// <summary>
        /// Copies one window's field-of-view values into the size knobs; `UpdateGUI` calls it.
        /// </summary>
        private void UpdateSizePanel(CameraWindow cw)
        {
            _sizeControls.SetValue("h fov", (decimal) cw.HorizontalFov);
            _sizeControls.SetValue("v fov", (decimal) cw.VerticalFov);
        }

        /// <summary>
        /// Builds the "camera size" section with horizontal and vertical field-of-view knobs. They
        /// start from the first window of the configuration, or from 80 and 60 degrees when no
        /// window exists.
        /// </summary>
        public void InitCameraSizePanel()
        {
            var cameraSizeControl = new CollapsiblePanel();
            {
                cameraSizeControl.HeaderText = "camera size";

                var sizeSettings = new List<LabelledKnobControlSettings>();

                var chfov = 80.0M;
                var cvfov = 60.0M;

                if (_cameraServerConfiguration != null)
                {
                    var cameraWindows =
                        _cameraServerConfiguration.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows).ToList();
                    if (cameraWindows.Count > 0)
                    {
                        chfov = (decimal) cameraWindows[0].HorizontalFov;
                        cvfov = (decimal) cameraWindows[0].VerticalFov;
                    }
                }

                // Horizontal FOV ranges from 0 to 360 and vertical FOV from 0 to 180, both in
                // whole-degree steps.
                sizeSettings.Add(new LabelledKnobControlSettings()
                    {
                        Label = "h fov",
                        InitialValue = chfov,
                        MinValue = 0.0M,
                        MaxValue = 360.0M,
                        MouseResolution = 1.0M,
                        TickSize = 1.0M
                    });

                sizeSettings.Add(new LabelledKnobControlSettings()
                    {
                        Label = "v fov",
                        InitialValue = cvfov,
                        MinValue = 0.0M,
                        MaxValue = 180.0M,
                        MouseResolution = 1.0M,
                        TickSize = 1.0M
                    });

                _sizeControls = new GroupedLabelledKnobControl();
                _sizeControls.Init(sizeSettings, 3);
                _sizeControls.ValueChanged += sizeControls_ValueChanged;

                cameraSizeControl.ContentPanel.Controls.Add(_sizeControls);
                cameraSizeControl.ContentSize = new Size(300, 110);
            }

            _cpa.AddItem(cameraSizeControl);
        }

        /// <summary>
        /// Mirrors `cameraPosition_ValueChanged` for the FOV knobs: it records the configuration
        /// for undo, sets the matching FOV on each selected window, resets its mesh, rebuilds the
        /// quads and redraws.
        /// </summary>
        private void sizeControls_ValueChanged(object sender, string label)
        {
            if (_cameraServerConfiguration != null)
            {
                _cachedCameraServerConfiguration.Add(_cameraServerConfiguration);

                var cameraWindows = GetSelectedCameraWindows();
                foreach (var cw in cameraWindows)
                {
                    switch (label)
                    {
                        case "h fov":
                            cw.HorizontalFov = (double)_sizeControls.Values[label];
                            break;
                        case "v fov":
                            cw.VerticalFov = (double)_sizeControls.Values[label];
                            break;
                    }
                    cw.ResetMesh(0);
                }
                CreateAndSetQuads(_cameraServerConfiguration);
                Display.View.RenderDisplay();
            }
        }

        #region IMU

        /// <summary>
        /// Enabling builds the whole panel area again and docks it; disabling closes the docked
        /// content if it exists. The toggled event is raised in both cases with the requested
        /// state.
        /// </summary>
        public void SetCameraConfigControl(bool enable)
        {
            if (enable)
            {
                InitDockableCameraConfigControl();
            }
            else
            {
                if (_dockContent != null)
                {
                    _dockContent.Close();
                }
            }
            OnImmersiveViewWindowToggled(this, new WindowToggledEventArgs { Toggled = enable }); 
        }

        public event EventHandler IMUSettingsChanged;

        private event EventHandler CameraServerConfigurationChanged;
        
        /// <summary>
        /// Gets or sets the IMU settings uses to transform the rendered quads to compensate
        /// for miss-alignment of the camera
        /// </summary>
        public IIMUSettings IMUSettings
        {
            // On first read the getter creates default settings through the private setter, so
            // that read also raises `IMUSettingsChanged`.
            get
            {
                if (_imuSettings == null)
                {
                    IMUSettings = new IMUSettings();
                }

                return _imuSettings;
            }
            // Only replacing the whole settings object raises the event. Changing fields of the
            // existing object, as `imuSettingsControl_SettingsChanged` does, does not raise it.
            private set
            {
                _imuSettings = value;
                if (IMUSettingsChanged != null)
                {
                    IMUSettingsChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Creates a fresh panel area and adds the sections in display order before docking it on
        /// the left. The sections add themselves to `_cpa`, so it must exist before any Init…Panel
        /// call.
        /// </summary>
        public void InitDockableCameraConfigControl()
        {
            _cpa = new CollapsiblePanelArea();
            _cpa.Dock = DockStyle.Fill;
            _cpa.Enabled = true;
            _cpa.AutoScroll = true;

            InitCameraGeneralStuffPanel();
            InitCameraSelectionPanel();
            InitCameraPositionPanel();
            InitCameraSizePanel();
            InitCameraDistortionPanel();
            InitCameraBlendingPanel();
            InitCameraColorPanel();
            InitIMUSettingsPanel();

            _dockContent = _mainform.AddDockContent("Camera Configuration", _cpa, DockAlignment.Left) as DockContent;

            // watch for IMU Settings changes
            IMUSettingsChanged += OnIMUSettingsChangedCameraSettings;

            // load IMU settings if available
            LoadIMUSettings();
        }

        /// <summary>
        /// Replaces `IMUSettings` with the contents of IMU.hsf when that file exists; otherwise the
        /// current settings stay as they are. Going through the setter raises `IMUSettingsChanged`,
        /// which refreshes the IMU control and re-applies the correction.
        /// </summary>
        private void LoadIMUSettings()
        {
            var imuSettingsPath = GetIMUSettingsPath();
            if (imuSettingsPath != null && File.Exists(imuSettingsPath))
            {
                IMUSettings = Telviren.SDK.Data.Types.IMUSettings.LoadFromHsf(imuSettingsPath);
            }
        }

        /// <summary>
        /// Handles a replaced `IMUSettings` object: it shows the new values in the control, then
        /// applies the correction and redraws.
        /// </summary>
        private void OnIMUSettingsChangedCameraSettings(object sender, EventArgs e)
        {
            UpdateIMUControl();
            OnIMUSettingsChanged();
        }

        /// <summary>
        /// Writes the six IMU values into the control, marshalling itself onto the control's UI
        /// thread with `BeginInvoke` when called from another thread.
        /// </summary>
        private void UpdateIMUControl()
        {
            if (_imuSettingsControl.InvokeRequired)
            {
                _imuSettingsControl.BeginInvoke(new Action(UpdateIMUControl));
                return;
            }

            if (_imuSettingsControl != null)
            {
                // do not process changes which are induced by this method call
                _processIMUControlChanges = false;

                _imuSettingsControl.Roll = IMUSettings.Roll;
                _imuSettingsControl.Pitch = IMUSettings.Pitch;
                _imuSettingsControl.Yaw = IMUSettings.Yaw;
                _imuSettingsControl.Tx = IMUSettings.Tx;
                _imuSettingsControl.Ty = IMUSettings.Ty;
                _imuSettingsControl.Tz = IMUSettings.Tz;

                // Turning processing back on after all six assignments lets later user edits in
                // the control flow into `IMUSettings` again.
                _processIMUControlChanges = true;
            }
        }

        /// <summary>
        /// Derives the settings file from `CurrentFile`: for example "data/run1.dat" gives
        /// "data/IMU.hsf". It returns null when there is no current file or the file does not
        /// exist.
        /// </summary>
        private string GetIMUSettingsPath()
        {
            if (CurrentFile == null || !File.Exists(CurrentFile))
            {
                return null;
            }
            return Path.Combine(Path.GetDirectoryName(CurrentFile), "IMU.hsf");
        }

        /// <summary>
        /// Reloads the IMU settings when the current file changes, because the settings file is
        /// looked up next to it.
        /// </summary>
        private void OnCurrentFileChangedCameraSettings(object sender, EventArgs e)
        {
            LoadIMUSettings();
        }

        /// <summary>
        /// Builds the "IMU settings" section around `IMUSettingsControl`, sizing the section's
        /// content to the control's own size.
        /// </summary>
        private void InitIMUSettingsPanel()
        {
            var imuPanel = new CollapsiblePanel();
            {
                imuPanel.HeaderText = "IMU settings";

                _imuSettingsControl = new IMUSettingsControl();
                imuPanel.ContentPanel.Controls.Add(_imuSettingsControl);
                _imuSettingsControl.SettingsChanged += imuSettingsControl_SettingsChanged;
                _imuSettingsControl.SaveClick += _imuSettingsControl_SaveClick;

                imuPanel.ContentSize = _imuSettingsControl.Size;
            }

            _cpa.AddItem(imuPanel);
        }

        /// <summary>
        /// Saves the current IMU settings to IMU.hsf beside the current file. Any exception from
        /// saving is shown in a message box instead of propagating, and nothing happens when there
        /// is no valid path.
        /// </summary>
        private void _imuSettingsControl_SaveClick(object sender, EventArgs args)
        {
            var imuSettingsPath = GetIMUSettingsPath();

            try
            {
                if (imuSettingsPath != null && Directory.Exists(Path.GetDirectoryName(imuSettingsPath)))
                {
                    IMUSettings.Save(imuSettingsPath);
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }
        }

        /// <summary>
        /// Copies all six values from the control into the existing settings object and applies the
        /// correction. It is skipped while `UpdateIMUControl` is writing into the control.
        /// </summary>
        private void imuSettingsControl_SettingsChanged(object sender, EventArgs e)
        {
            if (_processIMUControlChanges)
            {
                IMUSettings.Roll = _imuSettingsControl.Roll;
                IMUSettings.Pitch = _imuSettingsControl.Pitch;
                IMUSettings.Yaw = _imuSettingsControl.Yaw;
                IMUSettings.Tx = _imuSettingsControl.Tx;
                IMUSettings.Ty = _imuSettingsControl.Ty;
                IMUSettings.Tz = _imuSettingsControl.Tz;

                OnIMUSettingsChanged();
            }
        }

        /// <summary>
        /// Re-applies the correction using the quaternion of the last GPS pose and redraws the
        /// view.
        /// </summary>
        private void OnIMUSettingsChanged()
        {
            ApplyYawPitchRollCorrection(LastGPSPosition);
            Display.View.RenderDisplay();
        }

        #endregion

        /// <summary>
        /// Builds the "camera options" section holding the Save and Undo buttons in a left-to-right
        /// flow layout.
        /// </summary>
        private void InitCameraGeneralStuffPanel()
        {
            var cameraGeneralStuffPanel = new CollapsiblePanel();
            {
                cameraGeneralStuffPanel.HeaderText = "camera options";

                var fpl = new FlowLayoutPanel();
                {
                    fpl.FlowDirection = FlowDirection.LeftToRight;
                    fpl.Dock = DockStyle.Fill;

                    var bSaveSettings = new Button();
                    {
                        bSaveSettings.Text = "Save";
                        bSaveSettings.Click += b_Click;
                    }

                    var buUndoChanges = new Button();
                    {
                        buUndoChanges.Click += undo_Click;
                        buUndoChanges.Text = "Undo";
                    }

                    fpl.Controls.Add(bSaveSettings);
                    fpl.Controls.Add(buUndoChanges);
                }

                cameraGeneralStuffPanel.ContentPanel.Controls.Add(fpl);
                cameraGeneralStuffPanel.ContentSize = new Size(300, 30);
            }

            _cpa.AddItem(cameraGeneralStuffPanel);
        }

        /// <summary>
        /// Restores the configuration returned by the cache's `Undo`, rebuilds the quads and masks
        /// for every window, and refreshes the knobs. It does nothing until the cache reports it is
        /// initialized.
        /// </summary>
        private void undo_Click(object sender, EventArgs e)
        {
            if (_cachedCameraServerConfiguration.Initialized)
            {
                _cameraServerConfiguration = _cachedCameraServerConfiguration.Undo();
                // `CanAdd` stays off while the restored configuration is rebuilt and pushed into
                // the panels, and is turned back on only after `UpdateGUI`.
                _cachedCameraServerConfiguration.CanAdd = false;
                CreateAndSetQuads(_cameraServerConfiguration);
                foreach (var mask in _cameraServerConfiguration.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows).ToList())
                {
                    UpdateMask(mask, _cameraServerConfiguration);
                }
                UpdateGUI();
                _cachedCameraServerConfiguration.CanAdd = true;
                Display.View.RenderDisplay();
            }
        }

        /// <summary>
        /// Saves the configuration and resets the undo cache to it. With a `StorageReaderClient`
        /// the save goes through the storage client and returns at once, with no message or
        /// `HandleCameraConfig` call.
        /// </summary>
        private void b_Click(object sender, EventArgs e)
        {
            _cachedCameraServerConfiguration.Reset(_cameraServerConfiguration);

            if (_storageClient is StorageReaderClient)
            {
                _storageClient.SaveCameraConfig(_cameraServerConfiguration);
                return;
            }

            var currentFileBV = CurrentFile;
            bool success = false;
            if (currentFileBV != null)
            {
                var cfile = new FileInfo(currentFileBV);
                if (cfile.Exists)
                {
                    // The configuration is written into the current file's directory under the
                    // current file's name.
                    CameraServerConfiguration.Save(_cameraServerConfiguration, cfile.DirectoryName, cfile.Name);
                    success = true;
                }
            }
            if (!success)
            {
                MessageBox.Show(@"Error with the CurrentFile, file could not be saved");
                return;
            }

            MessageBox.Show(@"Succesfully Saved");

            // `HandleCameraConfig` is called only after a successful file save, with the saved
            // configuration.
            HandleCameraConfig(_cameraServerConfiguration);
        }

        /// <summary>
        /// Creates one checkbox per camera window, tagged with its stream index, plus a "Select
        /// All" box. Without a configuration no checkboxes are created and `_cbSelectAllCameras`
        /// stays unset.
        /// </summary>
        private void InitCameraSelectionPanel()
        {
            var cameraSelectionPanel = new CollapsiblePanel();
            {
                cameraSelectionPanel.HeaderText = "camera selection";

                var fpl = new FlowLayoutPanel();

                fpl.FlowDirection = FlowDirection.LeftToRight;
                fpl.Dock = DockStyle.Fill;

                _cbSelectedCameras = new List<CheckBox>();

                if (_cameraServerConfiguration != null)
                {
                    var cameraWindows =
                        _cameraServerConfiguration.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows)
                                                  .ToList();
                    foreach (var cw in cameraWindows)
                    {
                        var cb = new CheckBox();
                        cb.Tag = cw.StreamIndex;
                        cb.Text = "Stream " + cw.StreamIndex;
                        cb.CheckedChanged += cameraSelection_CheckedChanged;
                        _cbSelectedCameras.Add(cb);
                        fpl.Controls.Add(cb);
                    }

                    _cbSelectAllCameras = new CheckBox();
                    _cbSelectAllCameras.Text = "Select All";
                    _cbSelectAllCameras.CheckedChanged += cameraSelection_CheckedChanged;
                    fpl.Controls.Add(_cbSelectAllCameras);
                }

                cameraSelectionPanel.ContentPanel.Controls.Add(fpl);
                cameraSelectionPanel.ContentSize = new Size(300, 100);
            }

            _cpa.AddItem(cameraSelectionPanel);
        }

        /// <summary>
        /// Both the per-stream boxes and "Select All" use this handler. Toggling "Select All" sets
        /// every stream box, and each of those changes re-enters this handler, so with three
        /// streams `UpdateGUI` runs three times nested and once more at the end.
        /// </summary>
        private void cameraSelection_CheckedChanged(object sender, EventArgs e)
        {
            var selectedCheckbox = sender as CheckBox;

            // select/unselect all
            if (selectedCheckbox == _cbSelectAllCameras)
            {
                foreach (var cb in _cbSelectedCameras)
                {
                    cb.Checked = _cbSelectAllCameras.Checked;
                }
            }

            UpdateGUI();
        }

        /// <summary>
        /// Refreshes all editing panels from the selected window, but only when exactly one window
        /// is selected. With none or several selected, the knobs keep their current values.
        /// </summary>
        private void UpdateGUI()
        {
            var selectedCameraWindows = GetSelectedCameraWindows();

            if (selectedCameraWindows.Count != 1)
            {
                return;
            }

            var cameraWindow = selectedCameraWindows.First();

            UpdateSizePanel(cameraWindow);
            UpdatePositionPanel(cameraWindow);
            UpdateDistortionPanel(cameraWindow);
            UpdateBlendingPanel(cameraWindow);
            UpdateColorPanel(cameraWindow);
        }

        /// <summary>
        /// Returns the selected camera windows and if "Select All" is checked all existing camera windows
        /// </summary>
        /// <returns></returns>
        public List<CameraWindow> GetSelectedCameraWindows()
        {
            // When "Select All" is checked, every window is returned regardless of the individual
            // checkboxes.
            if (_cbSelectAllCameras.Checked)
            {
                return _cameraServerConfiguration.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows).ToList();
            }
            var camerawindows =
                _cameraServerConfiguration.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows)
                                          .ToList();
            // Each checked box is matched to the first window whose `StreamIndex` equals its tag.
            // Two windows sharing an index map to the same window, and a tag with no matching
            // window makes `First` throw.
            return _cbSelectedCameras.Where(cb => cb.Checked)
                                     .Select(cb => camerawindows.First(x => x.StreamIndex == (int) cb.Tag))
                                     .ToList();
        }

        public void CameraSelectionPanel()
        {
        }

        /// <summary>
        /// Only disables the panel area; the docked content stays open.
        /// </summary>
        public void HideDockableCameraConfigControl()
        {
            _cpa.Enabled = false;
        }

        private void ShowCameraControls(bool show)
        {
            SetCameraConfigControl(show);
        }

        #endregion

        public void AddDockContent(Type visualizerType, DockContent dockContent)
        {
            _mainform.AddDockContent(visualizerType, dockContent);
        }

        /// <summary>
        /// Applies the pose's quaternion to the 3D view and to every layer renderer that implements
        /// `ICanCorrectForYawPitchRoll`. The matching renderers are copied to a list before the
        /// loop runs.
        /// </summary>
        public void ApplyYawPitchRollCorrection(IPose p)
        {
            _display.View3D.CorrectYawPitchRoll(p.Quaternion);

            LayerRendererManager.Renderers.Where(x => x is ICanCorrectForYawPitchRoll).ToList().ForEach(
                x => (x as ICanCorrectForYawPitchRoll).CorrectYawPitchRoll(p.Quaternion));
        }

        private IScreenToWorldTransformationManager _screenToWorldTransformationManager;
        #endregion

        #region Public Properties

        public override Form MainForm { get { return _mainform; } }

        public IScreenToWorldTransformationManager ScreenToWorldTransformationManager
        {
            get { return _screenToWorldTransformationManager; }
            private set { _screenToWorldTransformationManager = value; }
        }

        public IFeatureAttributesFormManager AttributesFormManager { get; private set; }

        public IToolBarsManager ToolBarsManager { get; private set; }

        /// <summary>
        /// Returns the same `_display` field typed as `ObneNexDisplay`.
        /// </summary>
        private ObneNexDisplay DisplayAsObneNexDisplay { get { return _display; } }

        #endregion

        #region Public Events



        #endregion

        #region Events, Statechart

        /// <summary>
        /// Before the base play handling runs, applies the time-based playback choice from the menu
        /// item's check state and fetches the current frame.
        /// </summary>
        public override void display_PlayEvent()
        {
            if (log.IsDebugEnabled) log.Debug("display_PlayEvent");

            SetTimeBasedPlayback(_mainform.TimeBasedPlaybackToolStripMenuItem.Checked);

            GetCurrentFrame();

            base.display_PlayEvent();
        }

        /// <summary>
        /// Same preparation as `display_PlayEvent`, followed by the base reverse-play handling.
        /// </summary>
        public override void display_ReversePlayEvent()
        {
            if (log.IsDebugEnabled) log.Debug("display_ReversePlayEvent");

            SetTimeBasedPlayback(_mainform.TimeBasedPlaybackToolStripMenuItem.Checked);

            GetCurrentFrame();

            base.display_ReversePlayEvent();
        }

        public override void display_PauseEvent()
        {
            if (log.IsDebugEnabled) log.Debug("display_PauseEvent");

            base.display_PauseEvent();
        }

        /// <summary>
        /// Passes brightness and the colour range to the view as float render parameters and
        /// redraws. Views that do not support render modes ignore the change.
        /// </summary>
        public override void display_BrightnessChangedEvent(double brightness, double colourMin, double colourMax)
        {
            var res = _display.View as ISupportRenderModes;

            if (res == null)
                return;
            res.SetRenderParameters("brightness", (float) brightness);
            res.SetRenderParameters("generalMin", (float) colourMin);
            res.SetRenderParameters("generalMax", (float) colourMax);

            _display.View.RenderDisplay();
        }

        #endregion
    }
}
