/*
 * Lets a user edit a camera server configuration and shows each change in a live preview. The
 * constructor builds the camera thumbnail tiles, the camera/sensor combobox and the two sensor
 * tree views from the passed configuration and image array. The Load handler then reads the
 * camera-lens repository from disk. Slider and checkbox handlers change the CameraWindow objects
 * of the shared _cameraServerConfig in place. GetCamerasToUpdate or GetSensorsToUpdate picks which
 * objects. Most handlers then rebuild the mesh with the first server's GlobalYaw and raise
 * SettingsChanged. Save asks for confirmation and hands the edited configuration to
 * SaveCameraServerConfiguration; other results leave through events such as
 * SetJpegDecodingSettings, SetUserDefinedAckList and BlendWidthChanged.
 */
using Core.Models.CameraWindow;
using Core.Models.Types;
using Core.Utils.JPEG;
using Core.Utils.Types;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PixelFormat = System.Drawing.Imaging.PixelFormat;

namespace Core.Utils.GenericHelpForms
{
    public partial class CameraConfigurationForm : Form
    {
        /// <summary>
        /// Raised by UpdateDisplay with the whole configuration after every edit that changes the
        /// rendering, so listeners can redraw the preview from it.
        /// </summary>
        public event SettingsChangedDelegate SettingsChanged;

        /// <summary>
        /// Raised only by tbWidth_Scroll, with the new blend width and the cameras it was applied
        /// to.
        /// </summary>
        public event BlendWidthChangedDelegate BlendWidthChanged;

        public event ShowAxisDelegate ShowAxis;

        public event ShowCameraIndicatorDelegate ShowCameraIndicator;

        /// <summary>
        /// Raised from UpdateUserDefinedCamAckList with the state of the manual-selection checkbox;
        /// the list itself is the caller's dictionary, edited in place.
        /// </summary>
        public event SetUserDefinedAckListDelegate SetUserDefinedAckList;

        /// <summary>
        /// Raised only by btnSave_Click after the user confirms; the form closes only when a
        /// handler is attached.
        /// </summary>
        public event SaveCameraServerConfigurationDelegate SaveCameraServerConfiguration;

        /// <summary>
        /// Raised only by the accept button on the JPEG tab, with scale factor, one-pass and
        /// smoothing flags in that order.
        /// </summary>
        public event SetJpegDecodingSettingsDelegate SetJpegDecodingSettings;

        public event CreateVirtualCamDelegate CreateVirtualCam;

        /// <summary>
        /// Not raised here. Its current delegate is copied into cameraOrderControl each time the
        /// order tab is selected, so a handler added later reaches the control only after the tab
        /// is selected again.
        /// </summary>
        public event CameraOrderChangedDelegate CameraOrderChanged;

        /// <summary>
        /// room for extra mesh odd and even when scrolling the meshbar.
        /// that way you can get higher precission in the double values.
        /// </summary>
        private const double _meshScroll = 10;

        /// <summary>
        /// Keyed by camera window. cbRenderExternal_CheckedChanged locks on this dictionary and
        /// closes the matching window when external rendering is switched off. It starts empty;
        /// this form never adds to it.
        /// </summary>
        public Dictionary<CameraWindow, ExternalRenderWindow> ExternalRenderWindows { get; set; }

        /// <summary>
        /// the lense camera repository on disk
        /// </summary>
        private CameraLensRepository _repository;

        /// <summary>
        /// a new instance for a new camera lens info object
        /// </summary>
        private CameraLensInfo _newCameraLensInfo;

        /// <summary>
        /// Repository file in the roaming application data folder. Load reads it, and every save in
        /// the lens and camera dialogs writes the whole repository back to it.
        /// </summary>
        private readonly string _cameraLensConfigFile = $"{System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData)}\\camera-lenses.xml";
        private List<Bitmap> _cameraImages = new List<Bitmap>();
        /// <summary>
        /// Maps a camera's StreamIndex to the temp file path of its thumbnail. That path is also
        /// the key of _selectCamWindows, so the two maps together lead from a camera window to its
        /// tile.
        /// </summary>
        private Dictionary<int, string> _streamIndexMap = new Dictionary<int, string>();
        /// <summary>
        /// Thumbnail tiles keyed by their temp file path, filled by CreateThumbnails; both
        /// ItemClick and UpdateUserDefinedCamAckList look tiles up here.
        /// </summary>
        private Dictionary<string, SelectCamWindowItem> _selectCamWindows = new Dictionary<string, SelectCamWindowItem>();
        /// <summary>
        /// Path key of the tile last clicked, set by ItemClick; it stays null until a tile is
        /// clicked, and bAcceptChanges_Click then does nothing.
        /// </summary>
        private string _selectedItem;
        /// <summary>
        /// The same dictionary instance the caller passed in; UpdateUserDefinedCamAckList clears
        /// and refills it, so the caller sees the result without a copy.
        /// </summary>
        private Dictionary<int, bool> _userDefinedCamAckList;
        /// <summary>
        /// Shared by the tree handlers. It holds a level-0 sensor node after a right click, for
        /// Delete, or a level-1 server node being dragged out of the sensor tree. Null tells
        /// tvSensor_DragDrop that the drag came from the camera server tree.
        /// </summary>
        private TreeNode _selectedNode;
        /// <summary>
        /// The configuration being edited; it is the object the constructor received, so every
        /// change is visible to the caller.
        /// </summary>
        private CameraServerConfiguration _cameraServerConfig;
        /// <summary>
        /// Byte copy of the first image in the array, decoded for the JPEG preview; it stays null
        /// when the array has no image data, and the JPEG tab then shows nothing.
        /// </summary>
        private byte[] _jpegOriginalImage;
        /// <summary>
        /// Clones of the cameras of the selected sensor, refilled when the combobox selection
        /// matches more than one camera; because they are clones, the sensor handlers write to the
        /// real windows found by ID.
        /// </summary>
        private List<CameraWindow> _camerasInSensor = new List<CameraWindow>();

        /// <summary>
        /// JPEG preview settings: the constructor overwrites these three defaults with its
        /// arguments, the radio handlers change them, and the accept button sends them out.
        /// </summary>
        private int _jpegScaleFactor = 1;
        private bool _jpegOnepass = true;
        private bool _jpegDosmoothen = true;

        /// <summary>
        /// Decoder reused by FillTabJPEG for every preview redraw; thumbnails create their own
        /// decoder.
        /// </summary>
        private readonly JPEG.JPEG _jpegUtils = new JPEG.JPEG();

        /// <summary>
        /// Order matters here: the config field is set before SetServerConfig, because selecting
        /// combobox index 0 there runs cbCameraSelect_SelectedIndexChanged, which reads
        /// _cameraServerConfig. _repository is still null at that point, so no lens is preselected.
        /// </summary>
        public CameraConfigurationForm(CameraServerConfiguration serverConfig, SerializebleImageArray imageArray, Dictionary<int, bool> userDefinedCamAckList, bool useUserDefinedAckList, int jpegScaleFactor, bool jpegOnepass, bool jpegDosmoothen)
        {
            InitializeComponent();

            this.ExternalRenderWindows = new Dictionary<CameraWindow, ExternalRenderWindow>();
            _cameraServerConfig = serverConfig;
            _userDefinedCamAckList = userDefinedCamAckList;
            SetServerConfig(imageArray, serverConfig, userDefinedCamAckList);

            // Setting Checked raises CheckedChanged only when the value differs from false, and
            // then UpdateUserDefinedCamAckList runs; it needs the tiles and the ack list, so this
            // must follow SetServerConfig.
            cbManualSelectCams.Checked = useUserDefinedAckList;
            _jpegScaleFactor = jpegScaleFactor;
            _jpegOnepass = jpegOnepass;
            _jpegDosmoothen = jpegDosmoothen;

            // Any value other than 1, 2 or 4 shows the "4" button. rbScaleFactor4 is already
            // checked from the designer, so for 4 or an unlisted value no radio handler fires and
            // _jpegScaleFactor keeps the passed number.
            switch (_jpegScaleFactor)
            {
                case 1:
                    // Checking this fires the scale handlers and FillTabJPEG, which returns at
                    // once because _jpegOriginalImage is only copied further down.
                    rbScaleFactor1.Checked = true;
                    break;
                case 2:
                    rbScaleFactor2.Checked = true;
                    break;
                case 4:
                    rbScaleFactor4.Checked = true;
                    break;
                default:
                    rbScaleFactor4.Checked = true;
                    break;
            }

            // Only a change fires the handler; with true, rbOnePassEnabled_CheckedChanged stores
            // the same value back and the preview redraw does nothing yet.
            rbOnePassEnabled.Checked = _jpegOnepass;
            rbSmoothEnabled.Checked = _jpegDosmoothen;

            // Only the first image is kept for the JPEG tab; an empty array, or an empty first
            // image, leaves _jpegOriginalImage null.
            if (imageArray.images.Count() > 0 && imageArray.images[0].imageData.Count() > 0)
            {
                _jpegOriginalImage = new byte[imageArray.images[0].imageData.Count()];
                // Buffer.BlockCopy counts bytes, which equals elements here because the data is a
                // byte array.
                Buffer.BlockCopy(imageArray.images[0].imageData, 0, _jpegOriginalImage, 0, _jpegOriginalImage.Length);
            }

            // The order tab gets the same configuration and images, so its edits act on the same
            // CameraWindow objects.
            this.cameraOrderControl.SetCameraWindows(serverConfig, imageArray);
        }

        /// <summary>
        /// Builds the three views of the configuration: thumbnail tiles, the camera/sensor
        /// combobox, and the sensor and camera server trees.
        /// </summary>
        private void SetServerConfig(SerializebleImageArray imageArray, CameraServerConfiguration serverConfig, Dictionary<int, bool> userDefinedCamAckList)
        {
            SetCameraWindows(imageArray, serverConfig, userDefinedCamAckList);

            AddSensorsAndCams(serverConfig);

            // Fill Camera Server Info
            FillCameraServerInfo(serverConfig);
        }

        /// <summary>
        /// Lists each sensor name once and each unlinked camera by ID. Example: cameras A and B
        /// linked to sensor S plus unlinked C give the items S and C. Selecting index 0 fires the
        /// selection handler, which also runs again after bAcceptSensorChanges_Click.
        /// </summary>
        private void AddSensorsAndCams(CameraServerConfiguration serverConfig)
        {
            if (serverConfig == null)
                return;

            // Clear ComboBox
            cbCameraSelect.Items.Clear();

            // Add expanded camara names and sensors to combobox
            foreach (CameraServer cs in serverConfig.CameraServers)
            {
                foreach (CameraWindow pm in cs.CameraWindowConfiguration.CameraWindows)
                {
                    if (pm.sensorLink)
                    {
                        // FindString returns -1 when no item starts with the text
                        // (case-insensitive), and only then is the sensor name added.
                        if (-1 == cbCameraSelect.FindString(pm.sensorName))
                            cbCameraSelect.Items.Add(pm.sensorName);
                    }
                    else
                        cbCameraSelect.Items.Add(pm.ID);
                }
            }

            // Select cam 0
            if (cbCameraSelect.Items.Count > 0)
                cbCameraSelect.SelectedIndex = 0;
        }

        /// <summary>
        /// Lays the tiles out left to right, starting 5 pixels right and 15 pixels below the group
        /// box location; cameras with CameraType "VirtualCam" get no tile.
        /// </summary>
        internal void SetCameraWindows(SerializebleImageArray imageArray, CameraServerConfiguration serverConfig, Dictionary<int, bool> userDefinedCamAckList)
        {
            var location = gbAvailableCams.Location;
            location.Y += 15;
            location.X += 5;

            foreach (var cs in serverConfig.CameraServers)
            {
                foreach (var pm in cs.CameraWindowConfiguration.CameraWindows)
                {
                    if (pm.CameraType == "VirtualCam")
                        continue;

                    // CreateThumbnails returns the next free position, or the same one when it
                    // added no tile.
                    location = CreateThumbnails(imageArray, userDefinedCamAckList, location, pm);
                }
            }
        }

        /// <summary>
        /// Decodes the first image whose cam equals the window's StreamIndex at scale 4, saves it
        /// as a temp JPEG named after the camera ID, and adds a tile for it. When no image matches,
        /// no tile is created and location comes back unchanged.
        /// </summary>
        private Point CreateThumbnails(SerializebleImageArray imageArray, Dictionary<int, bool> userDefinedCamAckList, Point location, CameraWindow cw)
        {
            Bitmap bmp = null;
            // The bmp == null condition stops the loop at the first matching image.
            for (int i = 0; i < imageArray.images.Count() && bmp == null; i++)
            {
                if (imageArray.images[i].cam == cw.StreamIndex)
                {
                    JPEG.JPEG jpegDecoder = new JPEG.JPEG();
                    LordeTec hi = jpegDecoder.DecoderGetLordeTec(imageArray.images[i].imageData, true, 4, false, false);
                    bmp = GenericFunctions.LordeTec2Bitmap(hi);
                }
            }

            //if there is no image, get the test image.
            if (bmp == null)
            {
                var assembly = Assembly.GetAssembly(typeof(CameraConfigurationForm));
                using (assembly.GetManifestResourceStream("Core.Utils.GenericHelpForms.Resources.Background_software.jpg"))
                {
                }
            }

            // No bitmap at all, not able to add camera sensor
            if (bmp != null)
            {
                // Two cameras with the same ID get the same path; the later one replaces the
                // earlier entry in both maps, though both tiles are added to the group box.
                var bmpPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), cw.ID + ".jpg");

                bmp.Save(bmpPath);
                _streamIndexMap[cw.StreamIndex] = bmpPath;
                _selectCamWindows[bmpPath] = new SelectCamWindowItem(cw.ID, bmpPath, this);

                bool isCamSelected;
                // A StreamIndex missing from the ack list shows the tile unchecked.
                if (!userDefinedCamAckList.TryGetValue(cw.StreamIndex, out isCamSelected))
                    isCamSelected = false;

                _selectCamWindows[bmpPath].cbCameraSelected.Checked = isCamSelected;

                // The extra 5 pixels of width become the gap to the next tile: a 100-pixel tile
                // becomes 105, and the next tile starts 105 pixels further right.
                _selectCamWindows[bmpPath].Width = _selectCamWindows[bmpPath].Width + 5;
                _selectCamWindows[bmpPath].Location = location;

                gbAvailableCams.Controls.Add(_selectCamWindows[bmpPath]);
                location.X = location.X + _selectCamWindows[bmpPath].Size.Width;
                // The tile was given the file path, not this bitmap, so the bitmap is disposed
                // once saved.
                bmp.Dispose();
            }

            return location;
        }

        /// <summary>
        /// Takes a tile's path key, copies that tile's checked state and name into the edit
        /// controls, and remembers the key for bAcceptChanges_Click; unknown keys are ignored.
        /// </summary>
        internal void ItemClick(string camItem)
        {
            SelectCamWindowItem selectedCamWindow;
            if (_selectCamWindows.TryGetValue(camItem, out selectedCamWindow))
            {
                this.cbCameraSelected.Checked = selectedCamWindow.CamChecked;
                this.tbCamName.Text = selectedCamWindow.CamName;
                _selectedItem = camItem;
            }
        }

        /// <summary>
        /// Loads the lens repository and fills the three lens-related comboboxes; if Load returns
        /// null they stay empty and _repository stays null.
        /// </summary>
        private void CameraConfigurationForm_Load(object sender, EventArgs e)
        {
            if (null != (_repository = CameraLensRepository.Load(_cameraLensConfigFile)))
            {
                BindCameraLensInfos();
                BindCameraInfos();
                BindLensInfos();
            }
        }

        /// <summary>
        /// The slider runs -300..300 and is divided by 100, so K2 ranges -3.00..3.00; for example
        /// 125 gives 1.25 and the tooltip "1.25". Every mesh rebuild in this form uses the
        /// GlobalYaw of CameraServers[0].
        /// </summary>
        private void tbK2_Scroll(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(this.tbK2, ((double)tbK2.Value / 100).ToString("F2"));

            foreach (var camToUpdate in GetCamerasToUpdate())
            {
                camToUpdate.DeformParamater_K2 = (double)tbK2.Value / 100;
                camToUpdate.ResetMesh(_cameraServerConfig.CameraServers[0].CameraWindowConfiguration.GlobalYaw);
            }

            UpdateDisplay();
        }

        /// <summary>
        /// Same as tbK2_Scroll, for the first distortion parameter.
        /// </summary>
        private void tbK1_Scroll(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(this.tbK1, ((double)tbK1.Value / 100).ToString("F2"));
            foreach (var camToUpdate in GetCamerasToUpdate())
            {
                camToUpdate.DeformParamater_K1 = (double)tbK1.Value / 100;
                camToUpdate.ResetMesh(_cameraServerConfig.CameraServers[0].CameraWindowConfiguration.GlobalYaw);
            }

            UpdateDisplay();
        }

        /// <summary>
        /// Attached only while the combobox selection matches a single camera. The value is divided
        /// by _meshScroll (10), so the -3600..3600 slider gives -360.0..360.0 in steps of 0.1; for
        /// example 455 becomes 45.5.
        /// </summary>
        private void tbYaw_Scroll(object sender, EventArgs e)
        {
            double scrollValue = (double)tbYaw.Value / _meshScroll;
            toolTip1.SetToolTip(this.tbYaw, scrollValue.ToString("F2"));
            foreach (var camToUpdate in GetCamerasToUpdate())
            {
                if (tbYaw != null)
                    camToUpdate.MeshYaw = scrollValue;

                camToUpdate.ResetMesh(_cameraServerConfig.CameraServers[0].CameraWindowConfiguration.GlobalYaw);
            }

            UpdateDisplay();
        }

        /// <summary>
        /// Attached instead of tbYaw_Scroll while a sensor is selected. It writes sensorYaw on the
        /// real window found by ID, because GetSensorsToUpdate returns clones unless apply-to-all
        /// is checked.
        /// </summary>
        private void tbYaw_Sensor_Scroll(object sender, EventArgs e)
        {
            double scrollValue = (double)tbYaw.Value / _meshScroll;
            toolTip1.SetToolTip(this.tbYaw, scrollValue.ToString("F2"));
            CameraWindow cameraWindowInConfig;

            foreach (var camToUpdate in GetSensorsToUpdate())
            {
                cameraWindowInConfig = FindCameraWindowInConfig(camToUpdate.ID);

                if (tbRoll != null && cameraWindowInConfig != null)
                {
                    cameraWindowInConfig.sensorYaw = scrollValue;
                    cameraWindowInConfig.ResetMesh(_cameraServerConfig.CameraServers[0].CameraWindowConfiguration.GlobalYaw);
                }
            }

            UpdateDisplay();
        }

        /// <summary>
        /// Returns the first window with that ID across all servers, or null; a duplicate ID only
        /// ever reaches the first match.
        /// </summary>
        private CameraWindow FindCameraWindowInConfig(string iD)
        {
            foreach (CameraServer cameraServer in _cameraServerConfig.CameraServers)
            {
                foreach (CameraWindow cameraWindow in cameraServer.CameraWindowConfiguration.CameraWindows)
                {
                    if (cameraWindow.ID == iD)
                        return cameraWindow;
                }
            }
            return null;
        }

        /// <summary>
        /// Single-camera pitch, scaled like tbYaw_Scroll: 3600 on the slider gives 360.0.
        /// </summary>
        private void tbPitch_Scroll(object sender, EventArgs e)
        {
            double scrollValue = (double)tbPitch.Value / _meshScroll;
            toolTip1.SetToolTip(this.tbPitch, scrollValue.ToString("F2"));
            foreach (var camToUpdate in GetCamerasToUpdate())
            {
                camToUpdate.MeshPitch = scrollValue;
                camToUpdate.ResetMesh(_cameraServerConfig.CameraServers[0].CameraWindowConfiguration.GlobalYaw);
            }

            UpdateDisplay();
        }

        /// <summary>
        /// Sensor pitch counterpart of tbYaw_Sensor_Scroll, writing sensorPitch on the real window
        /// found by ID.
        /// </summary>
        private void tbPitch_Sensor_Scroll(object sender, EventArgs e)
        {
            double scrollValue = (double)tbPitch.Value / _meshScroll;
            toolTip1.SetToolTip(this.tbPitch, scrollValue.ToString("F2"));
            CameraWindow cameraWindowInConfig;
            foreach (var camToUpdate in GetSensorsToUpdate())
            {
                cameraWindowInConfig = FindCameraWindowInConfig(camToUpdate.ID);

                if (tbRoll != null && cameraWindowInConfig != null)
                {
                    cameraWindowInConfig.sensorPitch = scrollValue;
                    cameraWindowInConfig.ResetMesh(_cameraServerConfig.CameraServers[0].CameraWindowConfiguration.GlobalYaw);
                }
            }

            UpdateDisplay();
        }

        /// <summary>
        /// Single-camera roll, scaled like yaw and pitch.
        /// </summary>
        private void tbRoll_Scroll(object sender, EventArgs e)
        {
            double scrollValue = (double)tbRoll.Value / _meshScroll;
            toolTip1.SetToolTip(this.tbRoll, scrollValue.ToString("F2"));

            foreach (var camToUpdate in GetCamerasToUpdate())
            {
                camToUpdate.MeshRoll = scrollValue;
                camToUpdate.ResetMesh(_cameraServerConfig.CameraServers[0].CameraWindowConfiguration.GlobalYaw);
            }

            UpdateDisplay();
        }

        /// <summary>
        /// Sensor roll counterpart, writing sensorRoll on the real window found by ID.
        /// </summary>
        private void tbRoll_Sensor_Scroll(object sender, EventArgs e)
        {
            double scrollValue = (double)tbRoll.Value / _meshScroll;
            toolTip1.SetToolTip(this.tbRoll, scrollValue.ToString("F2"));
            CameraWindow cameraWindowInConfig;
            foreach (var camToUpdate in GetSensorsToUpdate())
            {
                cameraWindowInConfig = FindCameraWindowInConfig(camToUpdate.ID);

                if (tbRoll != null && cameraWindowInConfig != null)
                {
                    cameraWindowInConfig.sensorRoll = scrollValue;
                    cameraWindowInConfig.ResetMesh(_cameraServerConfig.CameraServers[0].CameraWindowConfiguration.GlobalYaw);
                }
            }

            UpdateDisplay();
        }

        /// <summary>
        /// The slider value (10..170) is used as the FOV without scaling; the tooltip shows it with
        /// two decimals, for example "90.00".
        /// </summary>
        private void tbhfov_Scroll(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(this.tbhfov, this.tbhfov.Value.ToString("F2"));

            foreach (var camToUpdate in GetCamerasToUpdate())
            {
                camToUpdate.HorizontalFov = (double)tbhfov.Value;
                camToUpdate.ResetMesh(_cameraServerConfig.CameraServers[0].CameraWindowConfiguration.GlobalYaw);
            }

            UpdateDisplay();
        }

        /// <summary>
        /// Vertical FOV counterpart of tbhfov_Scroll, with the same 10..170 range.
        /// </summary>
        private void tbyfov_Scroll(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(this.tbyfov, this.tbyfov.Value.ToString("F2"));

            foreach (var camToUpdate in GetCamerasToUpdate())
            {
                camToUpdate.VerticalFov = (double)tbyfov.Value;
                camToUpdate.ResetMesh(_cameraServerConfig.CameraServers[0].CameraWindowConfiguration.GlobalYaw);
            }

            UpdateDisplay();
        }

        /// <summary>
        /// A flip changes the mesh, so each camera is rebuilt before the preview is refreshed.
        /// </summary>
        private void chkHorizontalFlip_CheckedChanged(object sender, EventArgs e)
        {
            foreach (var camToUpdate in GetCamerasToUpdate())
            {
                camToUpdate.HorizontalFlip = chkHorizontalFlip.Checked;
                camToUpdate.ResetMesh(_cameraServerConfig.CameraServers[0].CameraWindowConfiguration.GlobalYaw);
            }

            UpdateDisplay();
        }

        private void chkVerticalFlip_CheckedChanged(object sender, EventArgs e)
        {
            foreach (var camToUpdate in GetCamerasToUpdate())
            {
                camToUpdate.VerticalFlip = chkVerticalFlip.Checked;
                camToUpdate.ResetMesh(_cameraServerConfig.CameraServers[0].CameraWindowConfiguration.GlobalYaw);
            }

            UpdateDisplay();
        }

        /// <summary>
        /// Only the visibility flag changes, so no mesh is rebuilt.
        /// </summary>
        private void cbEnabled_CheckedChanged(object sender, EventArgs e)
        {
            foreach (var camToUpdate in GetCamerasToUpdate())
            {
                camToUpdate.Enable = cbEnabled.Checked;
            }

            UpdateDisplay();
        }

        /// <summary>
        /// Switching external rendering on only sets the flag. Switching it off also closes an
        /// existing external window for that camera, under the dictionary lock.
        /// </summary>
        private void cbRenderExternal_CheckedChanged(object sender, EventArgs e)
        {
            foreach (var camToUpdate in GetCamerasToUpdate())
            {
                lock (ExternalRenderWindows)
                {
                    camToUpdate.RenderOnExternalWindow = cbRenderExternal.Checked;

                    if (!camToUpdate.RenderOnExternalWindow && this.ExternalRenderWindows.ContainsKey(camToUpdate))
                    {
                        this.ExternalRenderWindows[camToUpdate].Close();
                    }
                }
            }

            UpdateDisplay();
        }

        /// <summary>
        /// update the combobox for camera lens infos
        /// </summary>
        private void BindCameraLensInfos()
        {
            // Items is a snapshot of the repository list, so anything added to the repository
            // later shows only after binding again; items display their Name property.
            cbCameraLensConfiguration.Items.Clear();
            cbCameraLensConfiguration.Items.AddRange(_repository.CameraLensInfos.ToArray());
            cbCameraLensConfiguration.DisplayMember = "Name";
            cbCameraLensConfiguration.ValueMember = "Name";
        }

        /// <summary>
        /// update the combobox for camera infos
        /// </summary>
        private void BindCameraInfos()
        {
            cbCameraConfigurations.Items.Clear();
            cbCameraConfigurations.Items.AddRange(_repository.CameraInfos.ToArray());
            cbCameraConfigurations.DisplayMember = "Name";
            cbCameraConfigurations.ValueMember = "Name";
        }

        /// <summary>
        /// update the combobox for lens infos
        /// </summary>
        private void BindLensInfos()
        {
            cbLensConfigurations.Items.Clear();
            cbLensConfigurations.Items.AddRange(_repository.LensInfos.ToArray());
            cbLensConfigurations.DisplayMember = "Name";
            cbLensConfigurations.ValueMember = "Name";
        }

        /// <summary>
        /// on label text change, check if save button must be enabled
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void tbCameraLensConfigName_TextChanged(object sender, EventArgs e)
        {
            // Relies on btConfigure_Click having created _newCameraLensInfo; this text box sits on
            // the panel that only that click makes visible.
            this._newCameraLensInfo.Name = tbCameraLensConfigName.Text;
            UpdateSaveButtonState();
        }

        /// <summary>
        /// enable or disable save button depending on the control data.
        /// set camera lens info on name changed, camera selected or lens selected
        /// </summary>
        private void UpdateSaveButtonState()
        {
            // All three must be non-empty. For a DropDownList combobox, Text is the selected
            // item's display text, and it is empty while nothing is selected.
            btSaveCameraConfiguration.Enabled = 
                !string.IsNullOrEmpty(tbCameraLensConfigName.Text) && 
                !string.IsNullOrEmpty(cbCameraConfigurations.Text) && 
                !string.IsNullOrEmpty(cbLensConfigurations.Text);
        }

        /// <summary>
        /// on change selected camera, update controls with its values
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbCameraSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clears Selected on every window, then marks those whose ID or sensorName equals the
            // chosen item. More than one match means sensor mode: sensor S linking A and B finds
            // two, while unlinked C finds one. A sensor with only one camera takes the
            // single-camera path.
            foreach (var cameraServer in _cameraServerConfig.CameraServers)
            {
                cameraServer.CameraWindowConfiguration.CameraWindows.ForEach(cw => cw.Selected = false);
            }

            // Get all cameras in camera server based on the selected name
            var selectedCameras = new List<CameraWindow>();
            foreach (var cameraServer in _cameraServerConfig.CameraServers)
                selectedCameras.AddRange(cameraServer.CameraWindowConfiguration.CameraWindows.FindAll(cw => cw.ID == (string)cbCameraSelect.SelectedItem || cw.sensorName == (string)cbCameraSelect.SelectedItem));

            if (selectedCameras.Count > 0)
            {
                // migth have to remove sensor from these events
                tbYaw.Scroll -= tbYaw_Scroll;
                // Removing a handler that is not attached is a no-op, so removing all six first
                // leaves each slider with exactly one handler after the branch below.
                tbYaw.Scroll -= tbYaw_Sensor_Scroll;
                tbPitch.Scroll -= tbPitch_Scroll;
                tbPitch.Scroll -= tbPitch_Sensor_Scroll;
                tbRoll.Scroll -= tbRoll_Scroll;
                tbRoll.Scroll -= tbRoll_Sensor_Scroll;
                
                // In sensor mode the sliders show the first camera's sensor angles, and the FOV
                // and distortion sliders keep their previous values.
                if (selectedCameras.Count > 1)
                {
                    DetermineSensorPitch(selectedCameras);
                    DetermineSensorRoll(selectedCameras);
                    _camerasInSensor.Clear();
                    foreach(var cm in selectedCameras)
                        _camerasInSensor.Add(cm.Clone());
                    // Clones are stored so the sensor handlers can iterate a stable list; the
                    // angles are written to the real windows.
                    BindYawPitchRollControls4Sensors(selectedCameras[0]);
                    tbYaw.Scroll += tbYaw_Sensor_Scroll;
                    tbPitch.Scroll += tbPitch_Sensor_Scroll;
                    tbRoll.Scroll += tbRoll_Sensor_Scroll;
                }
                else
                {
                    tbYaw.Scroll += tbYaw_Scroll;
                    tbPitch.Scroll += tbPitch_Scroll;
                    tbRoll.Scroll += tbRoll_Scroll;

                    BindFovControls(selectedCameras[0]);
                    BindYawPitchRollControls(selectedCameras[0]);
                    BindDeformationControls(selectedCameras[0]);
                }

                // The lens combobox is detached too: setting its SelectedItem below would
                // otherwise push that lens's FOV into the cameras.
                cbEnabled.CheckedChanged -= cbEnabled_CheckedChanged;
                cbRenderExternal.CheckedChanged -= cbRenderExternal_CheckedChanged;
                chkHorizontalFlip.CheckedChanged -= chkHorizontalFlip_CheckedChanged;
                chkVerticalFlip.CheckedChanged -= chkVerticalFlip_CheckedChanged;
                cbCameraLensConfiguration.SelectedIndexChanged -= cbCameraLensConfiguration_SelectedIndexChanged;

                // select all cameras found
                foreach (CameraWindow cw in selectedCameras)
                {
                    // Each camera overwrites the same checkboxes, so with several cameras the last
                    // one's flags are shown.
                    cw.Selected = true;

                    // The CheckedChanged handlers are detached here, so setting Checked only shows
                    // the value and does not write it back to the cameras.
                    cbEnabled.Checked = cw.Enable;
                    cbRenderExternal.Checked = cw.RenderOnExternalWindow;
                    chkHorizontalFlip.Checked = cw.HorizontalFlip;
                    chkVerticalFlip.Checked = cw.VerticalFlip;

                    // Skipped while _repository is null, which includes the first selection made
                    // from the constructor.
                    if (cw.CameraLensInfo != null && _repository != null)
                    {
                        // The camera's lens info is matched to a repository entry by name, so the
                        // combobox gets an item it actually contains.
                        var cameraLensInfo = _repository.CameraLensInfos.FirstOrDefault(cli => cli.Name == cw.CameraLensInfo?.Name);

                        if (cameraLensInfo != null)
                        {
                            cbCameraLensConfiguration.SelectedItem = cameraLensInfo;
                        }
                    }
                }

                cbEnabled.CheckedChanged += cbEnabled_CheckedChanged;
                cbRenderExternal.CheckedChanged += cbRenderExternal_CheckedChanged;
                chkHorizontalFlip.CheckedChanged += chkHorizontalFlip_CheckedChanged;
                chkVerticalFlip.CheckedChanged += chkVerticalFlip_CheckedChanged;
                cbCameraLensConfiguration.SelectedIndexChanged += cbCameraLensConfiguration_SelectedIndexChanged;
            }
        }

        private double DetermineSensorRoll(List<CameraWindow> selectedCameras)
        {
            double ret = 0;
            foreach (var camWin in selectedCameras)
            {
            }
            return ret;
        }

        private double DetermineSensorPitch(List<CameraWindow> selectedCameras)
        {
            double ret = 0;
            foreach (var camWin in selectedCameras)
            {
            }
            return ret;
        }

        /// <summary>
        /// Disabled for an ID of "VirtualCam", with values left as they were. Otherwise K×100 is
        /// truncated, so 1.257 becomes 125. A result outside -300..300 makes the TrackBar Value
        /// setter throw ArgumentOutOfRangeException.
        /// </summary>
        private void BindDeformationControls(CameraWindow cameraWindow)
        {
            tbK1.Enabled = cameraWindow.ID != "VirtualCam";
            tbK2.Enabled = cameraWindow.ID != "VirtualCam";

            if (cameraWindow.ID == "VirtualCam")
            {
                return;
            }

            tbK1.Value = (int)(100 * cameraWindow.DeformParamater_K1);
            tbK2.Value = (int)(100 * cameraWindow.DeformParamater_K2);
        }

        /// <summary>
        /// Sensor angles times 10, truncated: 12.34 shows as 123. Values beyond ±360 fall outside
        /// the slider range, and the Value setter throws.
        /// </summary>
        private void BindYawPitchRollControls4Sensors(CameraWindow cameraWindow)
        {
            tbPitch.Value = (int)(_meshScroll * cameraWindow.sensorPitch);
            tbYaw.Value = (int)(_meshScroll * cameraWindow.sensorYaw);
            tbRoll.Value = (int)(_meshScroll * cameraWindow.sensorRoll);
        }

        /// <summary>
        /// Same scaling as the sensor version, using the camera's own mesh angles, with the sliders
        /// disabled for an ID of "VirtualCam".
        /// </summary>
        private void BindYawPitchRollControls(CameraWindow cameraWindow)
        {
            tbPitch.Enabled = cameraWindow.ID != "VirtualCam";
            tbYaw.Enabled = cameraWindow.ID != "VirtualCam";
            tbRoll.Enabled = cameraWindow.ID != "VirtualCam";

            if (cameraWindow.ID == "VirtualCam")
            {
                return;
            }

            tbPitch.Value = (int)(_meshScroll * cameraWindow.MeshPitch);
            tbYaw.Value = (int)(_meshScroll * cameraWindow.MeshYaw);
            tbRoll.Value = (int)(_meshScroll * cameraWindow.MeshRoll);
        }

        /// <summary>
        /// Shows the camera's FOV when its truncated value lies within the slider range, and
        /// otherwise the midpoint (10 + 170) / 2 = 90. For example, 175.3 shows as 90 while the
        /// camera keeps 175.3.
        /// </summary>
        private void BindFovControls(CameraWindow cameraWindow)
        {
            tbhfov.Enabled = cameraWindow.ID != "VirtualCam";
            tbyfov.Enabled = cameraWindow.ID != "VirtualCam";

            if (cameraWindow.ID == "VirtualCam")
            {
                return;
            }

            if (Enumerable.Range(tbhfov.Minimum, tbhfov.Maximum - tbhfov.Minimum + 1).Contains((int)cameraWindow.HorizontalFov))
            {
                tbhfov.Value = (int)cameraWindow.HorizontalFov;
            }
            else
            {
                tbhfov.Value = (tbhfov.Minimum + tbhfov.Maximum) / 2;
            }

            if (Enumerable.Range(tbyfov.Minimum, tbyfov.Maximum - tbyfov.Minimum + 1).Contains((int)cameraWindow.VerticalFov))
            {
                tbyfov.Value = (int)cameraWindow.VerticalFov;
            }
            else
            {
                tbyfov.Value = (tbyfov.Minimum + tbyfov.Maximum) / 2;
            }
        }

        /// <summary>
        /// With apply-to-all checked this returns every window of every server, virtual cameras
        /// included; otherwise it returns the windows whose Selected flag the combobox handler set.
        /// Each call builds a new list.
        /// </summary>
        private IEnumerable<CameraWindow> GetCamerasToUpdate()
        {
            var ret = new List<CameraWindow>();
            if (cbApplyToAll.Checked)
            {
                foreach (var cameraServer in _cameraServerConfig.CameraServers)
                {
                    ret.AddRange(cameraServer.CameraWindowConfiguration.CameraWindows.ToList());
                }
            }
            else
            {
                foreach (var cameraServer in _cameraServerConfig.CameraServers)
                {
                    ret.AddRange(cameraServer.CameraWindowConfiguration.CameraWindows.FindAll(cw => cw.Selected == true));
                }
            }

            return ret;
        }

        /// <summary>
        /// Without apply-to-all it returns the _camerasInSensor list itself, that is the clones of
        /// the selected sensor's cameras.
        /// </summary>
        private IEnumerable<CameraWindow> GetSensorsToUpdate()
        {
            var ret = new List<CameraWindow>();
            if (cbApplyToAll.Checked)
            {
                foreach (var cameraServer in _cameraServerConfig.CameraServers)
                {
                    ret.AddRange(cameraServer.CameraWindowConfiguration.CameraWindows.ToList());
                }
            }
            else
            {
                ret = _camerasInSensor;
            }

            return ret;
        }

        /// <summary>
        /// Display updated settings in preview window
        /// </summary>
        private void UpdateDisplay()
        {
            // No preview is refreshed unless a handler is attached.
            if (SettingsChanged != null)
                SettingsChanged(_cameraServerConfig);
        }

        /// <summary>
        /// show configuration panel to create new camera info and lens info
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btConfigure_Click(object sender, EventArgs e)
        {
            // Each click starts a fresh object, dropping any unsaved one from a previous click.
            pnlCameraLensConfig.Visible = true;
            _newCameraLensInfo = new CameraLensInfo();
        }

        /// <summary>
        /// Add camera lens info instance to repository[lense configuraitons] and save the file to disk.
        /// add camera info instance to repository[camera configurations] and save the file to disk
        /// add lens info instance to repository[lens configurations] and save the file to disk
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btSaveCameraConfiguration_Click(object sender, EventArgs e)
        {
            // Adds the new camera-lens entry and, where missing, its lens, camera, sensor and
            // sensor size entries, checked with List.Contains and the types' Equals. The file is
            // written only when the camera-lens entry itself is new.
            pnlCameraLensConfig.Visible = false;
            if (!_repository.CameraLensInfos.Contains(_newCameraLensInfo))
            {
                // add to repo and save!
                _repository.CameraLensInfos.Add(_newCameraLensInfo);
                
                // check if lensinfo should be added
                if (_newCameraLensInfo.LensInfo != null && !_repository.LensInfos.Contains(_newCameraLensInfo.LensInfo))
                    _repository.LensInfos.Add(_newCameraLensInfo.LensInfo);
                
                // check if camera info should be added
                if (_newCameraLensInfo.CameraInfo != null)
                {
                    var cameraInfo = _newCameraLensInfo.CameraInfo;
                    if (!_repository.CameraInfos.Contains(cameraInfo))
                    {
                        _repository.CameraInfos.Add(cameraInfo);
                    }

                    // check if sensor info should be added
                    if (cameraInfo.SensorInfo != null)
                    {
                        var sensorInfo = cameraInfo.SensorInfo;
                        if (!_repository.SensorInfos.Contains(sensorInfo))
                        {
                            _repository.SensorInfos.Add(sensorInfo);
                        }

                        // check if sensor size info should be added 
                        if (sensorInfo.SensorSizeInfo != null)
                        {
                            var sensorSizeInfo = sensorInfo.SensorSizeInfo;
                            if (!_repository.SensorSizeInfos.Contains(sensorSizeInfo))
                            {
                                _repository.SensorSizeInfos.Add(sensorSizeInfo);
                            }
                        }
                    }
                }

                _repository.Save(_cameraLensConfigFile);
            }

            BindCameraLensInfos();
            BindCameraInfos();
            BindCameraLensInfos();

            // Selecting the entry fires cbCameraLensConfiguration_SelectedIndexChanged, which
            // applies the new lens's FOV to the cameras being edited.
            var createdSensorInfo = _repository.CameraLensInfos.FirstOrDefault(cli => cli.Name == _newCameraLensInfo.Name);
            if (createdSensorInfo != null)
            {
                cbCameraLensConfiguration.SelectedItem = createdSensorInfo;
            }
        }

        /// <summary>
        /// create a new instance of lens configuration form. 
        /// if a lens info is selected in the combobox, fill it into the lens configuration form.
        /// handle save operation. add lens info instance and save the file to disk.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btConfigureNewLens_Click(object sender, EventArgs e)
        {
            // Opens the lens dialog prefilled with the selected lens. On OK the lens is added when
            // new, and the repository is saved in every case. Needs _newCameraLensInfo from
            // btConfigure_Click.
            var lensConfigurationForm = new LensConfigurationForm();

            if(cbLensConfigurations.SelectedItem != null)
            {
                lensConfigurationForm.LensInfo = cbLensConfigurations.SelectedItem as LensInfo;
            }

            if(lensConfigurationForm.ShowDialog() == DialogResult.OK)
            {
                var lensInfo = lensConfigurationForm.LensInfo;
                if (!_repository.LensInfos.Contains(lensInfo))
                    _repository.LensInfos.Add(lensInfo);

                _repository.Save(_cameraLensConfigFile);

                BindLensInfos();

                // After rebinding, the entry is looked up again by name, so the combobox selects
                // its own item; with duplicate names the first one wins.
                lensInfo = _repository.LensInfos.FirstOrDefault(l => l.Name == lensInfo.Name);
                if (lensInfo != null)
                {
                    cbLensConfigurations.SelectedItem = lensInfo;
                    _newCameraLensInfo.LensInfo = lensInfo;
                    _newCameraLensInfo.LensInfoName = lensInfo.Name;
                }

                UpdateSaveButtonState();
            }
        }

        /// <summary>
        /// create a new instance of camera info form.
        /// if a camera info is selected in the combobox, fill it into the camera configuration form.
        /// handle save operation. add camera info instance and save the file to disk.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btConfigureNewCamera_Click(object sender, EventArgs e)
        {
            // Opens the camera dialog with the known sensors and sensor sizes, prefilled with the
            // selected camera; on OK the file is saved only when the returned camera info is new.
            var cameraInfoForm = new CameraInfoForm();

            cameraInfoForm.SetSensorInfos(_repository.SensorInfos);
            cameraInfoForm.SetSensorSizeInfos(_repository.SensorSizeInfos);

            var cameraInfo = cbCameraConfigurations.SelectedItem as CameraInfo;
            if (cameraInfo != null)
            {
                cameraInfoForm.SetCameraInfo(cameraInfo);
            }

            if (cameraInfoForm.ShowDialog() == DialogResult.OK)
            {
                _newCameraLensInfo.CameraInfo = cameraInfoForm.GetSelectedCameraInfo();

                if(!_repository.CameraInfos.Contains(_newCameraLensInfo.CameraInfo))
                {
                    _repository.CameraInfos.Add(_newCameraLensInfo.CameraInfo);
                    _repository.Save(_cameraLensConfigFile);
                }

                BindCameraInfos();

                // Reselects by name, and points _newCameraLensInfo at the repository's instance.
                var addedCameraInfo = _repository.CameraInfos.FirstOrDefault(ci => ci.Name == _newCameraLensInfo.CameraInfo.Name);
                if (addedCameraInfo != null)
                {
                    cbCameraConfigurations.SelectedItem = addedCameraInfo;
                    _newCameraLensInfo.CameraInfo = addedCameraInfo;
                    _newCameraLensInfo.CameraInfoName = addedCameraInfo.Name;
                }

                UpdateSaveButtonState();
            }
        }

        /// <summary>
        /// fill camera and sensor data into the settings and update the cameras
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbCameraLensConfiguration_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Derives both FOVs from the selected lens entry and applies them to every camera in
            // scope. BindFovControls runs for each, so the sliders end up showing the last camera,
            // clamped to 90 when out of range.
            var cameraLensInfo = cbCameraLensConfiguration.SelectedItem as CameraLensInfo;
            if (cameraLensInfo != null)
            {
                foreach (var camToUpdate in GetCamerasToUpdate())
                {
                    camToUpdate.HorizontalFov = cameraLensInfo.GetHorizontalFov();
                    camToUpdate.VerticalFov = cameraLensInfo.GetVerticalFov();
                    camToUpdate.ResetMesh(_cameraServerConfig.CameraServers[0].CameraWindowConfiguration.GlobalYaw);
                    BindFovControls(camToUpdate);
                }

                UpdateDisplay();
            }
        }

        /// <summary>
        /// select a lens info from box. set labels. update save button state
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbLensConfigurations_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Stores the chosen lens on the entry being built; a null selection leaves the entry
            // as it was but still rechecks the Save button.
            var lensInfo = cbLensConfigurations.SelectedItem as LensInfo;
            if (lensInfo != null)
            {
                _newCameraLensInfo.LensInfo = lensInfo;
                _newCameraLensInfo.LensInfoName = lensInfo.Name;
            }

            UpdateSaveButtonState();
        }

        /// <summary>
        /// select a camera info from box. set labels. update save button state
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cbCameraConfigurations_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Camera counterpart of cbLensConfigurations_SelectedIndexChanged.
            var cameraInfo = cbCameraConfigurations.SelectedItem as CameraInfo;
            if(cameraInfo != null)
            {
                _newCameraLensInfo.CameraInfo = cameraInfo;
                _newCameraLensInfo.CameraInfoName = cameraInfo.Name;
            }

            UpdateSaveButtonState();
        }

        /// <summary>
        /// cancel cam lens configuration
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btCancel_Click(object sender, EventArgs e)
        {
            // Only hides the panel; repository saves already made by the lens or camera dialogs
            // stay on disk.
            pnlCameraLensConfig.Visible = false;
        }

        /// <summary>
        /// Finds the config window by the tile's current name, then renames both tile and window.
        /// For example, tile "Cam1" renamed "Front" changes the window whose ID is "Cam1". Nothing
        /// changes when no window has that ID.
        /// </summary>
        private void bAcceptChanges_Click(object sender, EventArgs e)
        {
            SelectCamWindowItem selectedCamWindow;
            if (_selectedItem != null && _selectCamWindows.TryGetValue(_selectedItem, out selectedCamWindow))
            {
                var cameraWindowInConfig = FindCameraWindowInConfig(selectedCamWindow.CamName);
                if (cameraWindowInConfig != null)
                {
                    selectedCamWindow.CamChecked = cbCameraSelected.Checked;
                    selectedCamWindow.CamName = tbCamName.Text;
                    cameraWindowInConfig.ID = tbCamName.Text;

                    UpdateUserDefinedCamAckList();
                }
            }
        }

        /// <summary>
        /// Only with manual selection checked does this clear the shared ack list and refill it
        /// from the tiles. For each window that has a tile, the tile's name is copied into the
        /// window ID and its checkbox into the list. Dictionary.Add throws when two windows share a
        /// StreamIndex. The event is raised in both states.
        /// </summary>
        private void UpdateUserDefinedCamAckList()
        {
            // update list
            if (cbManualSelectCams.Checked)
            {
                this._userDefinedCamAckList.Clear();
                
                foreach (var cameraServer in _cameraServerConfig.CameraServers)
                {
                    foreach (var cameraWindow in cameraServer.CameraWindowConfiguration.CameraWindows)
                    {
                        string tempPath;
                        if (_streamIndexMap.TryGetValue(cameraWindow.StreamIndex, out tempPath))
                        {
                            SelectCamWindowItem selectedCamWindow;
                            if (_selectCamWindows.TryGetValue(tempPath, out selectedCamWindow))
                            {
                                // if form for this cam has been opened and closed.
                                cameraWindow.ID = selectedCamWindow.CamName;
                                _userDefinedCamAckList.Add(cameraWindow.StreamIndex, selectedCamWindow.cbCameraSelected.Checked);
                            }
                        }
                    }
                }
            }
            
            if (SetUserDefinedAckList != null)
                SetUserDefinedAckList(cbManualSelectCams.Checked);
        }

        /// <summary>
        /// The 5..40 slider value becomes the sphere radius directly; this slider sets no tooltip.
        /// </summary>
        private void tbDist_Scroll(object sender, EventArgs e)
        {
            foreach (var camToUpdate in GetCamerasToUpdate())
            {
                camToUpdate.SphereRadius = (double)tbDist.Value;
                camToUpdate.ResetMesh(_cameraServerConfig.CameraServers[0].CameraWindowConfiguration.GlobalYaw);
            }

            UpdateDisplay();
        }

        /// <summary>
        /// Sets only the mask value, with no mesh rebuild and no SettingsChanged. Instead
        /// BlendWidthChanged receives the width and a freshly built camera list.
        /// </summary>
        private void tbWidth_Scroll(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(this.tbWidth, this.tbWidth.Value.ToString());

            foreach (var camToUpdate in GetCamerasToUpdate())
            {
                camToUpdate.MaskValue = tbWidth.Value;
            }

            if (BlendWidthChanged != null)
                BlendWidthChanged(tbWidth.Value, GetCamerasToUpdate());
        }

        #region save configuration callback
        /// <summary>
        /// With no SaveCameraServerConfiguration handler, answering Yes leaves the form open and
        /// nothing happens.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("Are you sure you want to save the current configuration", "save configuration", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                if (SaveCameraServerConfiguration != null)
                {
                    SaveCameraServerConfiguration(this._cameraServerConfig);

                    this.Close();
                }
            }
        }
        #endregion

        /// <summary>
        /// Writes the -180..180 slider value into every server. No mesh is rebuilt here; the value
        /// is used by the next ResetMesh call made by another handler.
        /// </summary>
        private void tbGlobalYaw_Scroll(object sender, EventArgs e)
        {
            foreach (var cs in _cameraServerConfig.CameraServers)
            {
                cs.CameraWindowConfiguration.GlobalYaw = tbGlobalYaw.Value;
            }

            UpdateDisplay();
        }

        /// <summary>
        /// Forwards the flag and also refreshes the preview.
        /// </summary>
        private void cbCameraIndicator_CheckedChanged(object sender, EventArgs e)
        {
            if (ShowCameraIndicator != null)
                ShowCameraIndicator(cbCameraIndicator.Checked);

            UpdateDisplay();
        }

        /// <summary>
        /// Only forwards the flag; no preview refresh is requested.
        /// </summary>
        private void cbShowAxis_CheckedChanged(object sender, EventArgs e)
        {
            if (ShowAxis != null)
                ShowAxis(cbShowAxis.Checked);
        }

        /// <summary>
        /// Toggling the checkbox rebuilds the ack list or just reports the new state, as
        /// UpdateUserDefinedCamAckList decides.
        /// </summary>
        private void cbManualSelectCams_CheckedChanged(object sender, EventArgs e)
        {
            UpdateUserDefinedCamAckList();
        }

        #region treeview controlled Cam Server setup
        /// <summary>
        /// BeginUpdate/EndUpdate pairs suppress repainting while both trees are cleared and
        /// refilled.
        /// </summary>
        private void FillCameraServerInfo(CameraServerConfiguration cameraServerConfig)
        {
            tvSensor.BeginUpdate();
            tvSensor.Nodes.Clear();

            tvCameraServer.BeginUpdate();
            tvCameraServer.Nodes.Clear();

            AddSensor(cameraServerConfig);

            tvCameraServer.EndUpdate();
            tvSensor.EndUpdate();
        }

        /// <summary>
        /// A server goes under a sensor node when its first camera is linked, named after that
        /// camera's sensorName; otherwise it goes to the camera server tree. The node is added with
        /// the name as both key and text, so Nodes.Find by key locates it for the next server.
        /// </summary>
        private void AddSensor(CameraServerConfiguration cameraServerConfig)
        {
            foreach (var cs in cameraServerConfig.CameraServers)
            {
                // Servers without windows appear in neither tree.
                if (cs.CameraWindowConfiguration != null
                    && cs.CameraWindowConfiguration.CameraWindows != null
                    && cs.CameraWindowConfiguration.CameraWindows.Count > 0)
                {
                    if (cs.CameraWindowConfiguration.CameraWindows.Count > 0
                        && cs.CameraWindowConfiguration.CameraWindows[0].sensorLink)
                    {
                        //search if sensor already exist
                        var matchingSensorNodes = tvSensor.Nodes.Find(cs.CameraWindowConfiguration.CameraWindows[0].sensorName, false);
                        TreeNode parentSensorNode;
                        //if it does not exist, create it
                        if (0 == matchingSensorNodes.Length)
                        {
                            parentSensorNode = tvSensor.Nodes.Add(cs.CameraWindowConfiguration.CameraWindows[0].sensorName, cs.CameraWindowConfiguration.CameraWindows[0].sensorName);
                        }
                        else//if it does exist, use it
                        {
                            parentSensorNode = matchingSensorNodes[0];
                        }

                        //create and add the servernode to the sensor
                        parentSensorNode.Nodes.Add(CreateCamServerNode(cs));

                    }
                    else
                    {
                        tvCameraServer.Nodes.Add(CreateCamServerNode(cs));
                    }
                }
            }
        }

        /// <summary>
        /// Server node text is the server Type, or a fixed placeholder when Type is null. Its
        /// children carry the camera IDs, and bAcceptSensorChanges_Click matches these texts back
        /// to the configuration.
        /// </summary>
        private TreeNode CreateCamServerNode(CameraServer cs)
        {
            var typeString = cs.Type != null ? cs.Type.ToString() : "Default Server Type";

            var server = new TreeNode(typeString);

            foreach (var cameraWindow in cs.CameraWindowConfiguration.CameraWindows)
            {
                string camIDString;

                if (cameraWindow.ID != null)
                {
                    camIDString = cameraWindow.ID.ToString();
                }
                else
                {
                    camIDString = "Default Cam ID";
                }

                var cam = new TreeNode(camIDString);

                server.Nodes.Add(cam);
            }

            return server;
        }

        /// <summary>
        /// Appends a sensor node, selects it, and opens its label for editing.
        /// </summary>
        private void cmsSensorEdit_New_Click(object sender, EventArgs e)
        {
            tvSensor.SelectedNode = AddSensor();
            EditSensorLabel();
        }

        /// <summary>
        /// Moves each server under the chosen sensor back to the camera server tree before removing
        /// the sensor. ToList takes a snapshot, because tn.Remove changes the collection being
        /// walked.
        /// </summary>
        private void cmsSensorEdit_Delete_Click(object sender, EventArgs e)
        {
            if (_selectedNode != null)
            {
                tvSensor.BeginUpdate();
                if (_selectedNode.Nodes.Count > 0)
                {
                    foreach (TreeNode tn in _selectedNode.Nodes.Cast<TreeNode>().ToList())
                    {
                        tvCameraServer.BeginUpdate();
                        tn.Remove();
                        tvCameraServer.Nodes.Add(tn);
                        tvCameraServer.EndUpdate();
                    }
                }
                tvSensor.Nodes.Remove(_selectedNode);
                tvSensor.EndUpdate();
                this._selectedNode = null;
            }
            cmsSensorEdit_Delete.Enabled = false;
        }

        /// <summary>
        /// A drop on a child node aborts and clears _selectedNode; only a sensor node or empty
        /// space accepts. From the server tree, only its top-level server nodes are accepted. Empty
        /// space creates a new sensor.
        /// </summary>
        private void tvSensor_DragDrop(object sender, DragEventArgs e)
        {
            System.Drawing.Point targetPoint = tvSensor.PointToClient(new System.Drawing.Point(e.X, e.Y));
            TreeNode targetNode = tvSensor.GetNodeAt(targetPoint);
            if (targetNode != null && targetNode.Parent != null)
            {
                _selectedNode = null;
                return;
            }

            var draggedNode = _selectedNode == null ? (TreeNode)e.Data.GetData(typeof(TreeNode)) : null;
            if (_selectedNode == null && (draggedNode == null || draggedNode.TreeView != tvCameraServer || draggedNode.Level != 0))
                return;

            tvSensor.BeginUpdate();
            if (targetNode == null)
            {
                targetNode = AddSensor();
            }

            // A null _selectedNode means the drag came from the camera server tree. The node is
            // copied, and the original is removed from that tree.
            if (_selectedNode == null)
            {
                var node = (TreeNode)e.Data.GetData(typeof(TreeNode));
                targetNode.Nodes.Add((TreeNode)node.Clone());
                targetNode.Expand();
                tvSensor.SelectedNode = targetNode;
                EditSensorLabel();
                node.Remove();
            }
            else
            {
                // A server node already in this tree is moved under the target sensor rather than
                // cloned.
                _selectedNode.Parent.Nodes.Remove(_selectedNode);
                targetNode.Nodes.Add(_selectedNode);
                _selectedNode = null;
            }

            tvSensor.EndUpdate();
        }

        /// <summary>
        /// The node is appended at the end, so the old count is its index.
        /// </summary>
        private TreeNode AddSensor()
        {
            var numSensors = tvSensor.Nodes.Count;
            var label = "New Sensor" + DateTime.Today.ToLongTimeString();
            tvSensor.Nodes.Add(label, label);
            var ret = tvSensor.Nodes[numSensors];
            return ret;
        }

        /// <summary>
        /// Requires a selected node; LabelEdit must be on before BeginEdit.
        /// </summary>
        private void EditSensorLabel()
        {
            tvSensor.LabelEdit = true;
            if (!tvSensor.SelectedNode.IsEditing)
            {
                tvSensor.SelectedNode.BeginEdit();
            }
        }

        /// <summary>
        /// A null label means the edit ended without a change and is accepted silently. An empty
        /// label, or one with '@', '.', ',' or '!' (for example "Front.Left"), is cancelled,
        /// reported, and reopened for editing.
        /// </summary>
        private void tvSensor_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if (e.Label != null)
            {
                if (e.Label.Length > 0)
                {
                    if (e.Label.IndexOfAny(new char[] { '@', '.', ',', '!' }) == -1)
                    {
                        e.Node.EndEdit(false);
                    }
                    else
                    {
                        e.CancelEdit = true;
                        MessageBox.Show("Invalid Sensor label.\nThe invalid characters are: '@','.', ',', '!'",
                                        "Sensor Label Edit");
                        e.Node.BeginEdit();
                    }
                }
                else
                {
                    e.CancelEdit = true;
                    MessageBox.Show("Invalid tree node label.\nThe label cannot be blank",
                                    "Node Label Edit");
                    e.Node.BeginEdit();
                }
            }
        }

        /// <summary>
        /// Hovering or dragging over a sensor node or empty space enables dropping;
        /// ValidateDropStatus never disables it.
        /// </summary>
        private void tvSensor_DragOver(object sender, DragEventArgs e)
        {
            TreeNode targetNode = tvSensor.GetNodeAt(e.X, e.Y);

            ValidateDropStatus(targetNode);
        }

        private void ValidateDropStatus(TreeNode node)
        {
            if (node == null || node.Level == 0)
            {
                tvSensor.AllowDrop = true;
            }
        }

        private void tvSensor_NodeMouseHover(object sender, TreeNodeMouseHoverEventArgs e)
        {
            ValidateDropStatus(e.Node);
        }

        /// <summary>
        /// Accepts whatever effect the drag source allows.
        /// </summary>
        private void tvSensor_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = e.AllowedEffect;
        }

        /// <summary>
        /// The dragged TreeNode is the drag data that tvSensor_DragDrop reads back with
        /// GetData(typeof(TreeNode)).
        /// </summary>
        private void tvCameraServer_ItemDrag(object sender, ItemDragEventArgs e)
        {
            DoDragDrop(e.Item, DragDropEffects.Move);
        }

        private void tvCameraServer_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }

        /// <summary>
        /// Only a drop on empty space moves a server node back, and only when it came from a sensor
        /// (has a parent); a drop onto an existing node does nothing.
        /// </summary>
        private void tvCameraServer_DragDrop(object sender, DragEventArgs e)
        {
            System.Drawing.Point targetPoint = tvCameraServer.PointToClient(new System.Drawing.Point(e.X, e.Y));
            TreeNode targetNode = tvCameraServer.GetNodeAt(targetPoint);

            tvCameraServer.BeginUpdate();
            if (targetNode == null && _selectedNode != null && _selectedNode.Parent != null)
            {
                _selectedNode.Parent.Nodes.Remove(_selectedNode);
                tvCameraServer.Nodes.Add(_selectedNode);
                _selectedNode = null;
            }
            tvCameraServer.EndUpdate();
        }

        /// <summary>
        /// Selects the node under the cursor, or clears the selection on empty space.
        /// </summary>
        private void tvCameraServer_MouseDown(object sender, MouseEventArgs e)
        {
            tvCameraServer.SelectedNode = tvCameraServer.GetNodeAt(e.X, e.Y);
        }

        /// <summary>
        /// A right click on a sensor enables Delete and remembers the node. A click on a server
        /// node (level 1) starts the drag at once; DoDragDrop blocks until the drop ends. A left
        /// click on a sensor opens its label. Camera nodes (level 2) only switch label editing off.
        /// </summary>
        private void tvSensor_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            TreeNode clickedNode = e.Node;
            tvSensor.LabelEdit = true;

            _selectedNode = null;
            if (e.Button == MouseButtons.Right && clickedNode.Level == 0)
            {
                cmsSensorEdit_Delete.Enabled = true;
                _selectedNode = clickedNode;
            }

            if (clickedNode.Level > 0)
            {
                tvSensor.LabelEdit = false;
                if (clickedNode.Level == 1)
                {
                    _selectedNode = clickedNode;
                    DoDragDrop(e.Node, DragDropEffects.Move);
                }
            }
            else
            {
                tvSensor.SelectedNode = clickedNode;
                EditSensorLabel();
            }
        }

        private void tvSensor_ItemDrag(object sender, ItemDragEventArgs e)
        {
            DoDragDrop(e.Item, DragDropEffects.Move);
        }

        /// <summary>
        /// Remembers a pressed server node for dragging and lets the camera server tree accept the
        /// drop. A press on a camera node turns that tree's drop off.
        /// </summary>
        private void tvSensor_MouseDown(object sender, MouseEventArgs e)
        {
            TreeNode clickedNode = tvSensor.GetNodeAt(e.X, e.Y);
            if (clickedNode != null)
            {
                if (clickedNode.Level > 0)
                {
                    tvCameraServer.AllowDrop = false;
                    if (clickedNode.Level == 1)
                    {
                        _selectedNode = clickedNode;
                        tvCameraServer.AllowDrop = true;
                    }
                }
            }
        }

        #endregion

        #region JPEG

        /// <summary>
        /// The JPEG preview is decoded again each time its tab is shown. The order tab receives the
        /// current CameraOrderChanged delegate.
        /// </summary>
        private void tabControl1_Selected(object sender, TabControlEventArgs e)
        {
            if (e.TabPage == tabJPEG)
            {
                if (_cameraServerConfig == null)
                    return;

                if (_cameraServerConfig.CameraServers.Count > 0)
                {
                    if (_jpegOriginalImage != null && _jpegOriginalImage.Count() > 0)
                    {
                        FillTabJPEG();
                    }
                }
            }
            if (e.TabPage == tabCameraOrder)
            {
                this.cameraOrderControl.CameraOrderChanged = this.CameraOrderChanged;
            }
        }

        #region tabJPEG

        /// <summary>
        /// Decodes the stored JPEG with the current settings into a packed 24-bit buffer of width×3
        /// bytes per row. Bitmap rows are padded to a multiple of 4 bytes: a width of 5 gives 15
        /// data bytes in a 16-byte stride, hence the copy per row.
        /// </summary>
        private void FillTabJPEG()
        {
            int heighth;
            int width;
            byte[] buffer;
            if (_jpegOriginalImage != null)
            {
                heighth = 0;
                width = 0;
                this._jpegUtils.DecoderGetImage(_jpegOriginalImage, true, this._jpegScaleFactor, this._jpegOnepass, this._jpegDosmoothen, out width, out heighth, out buffer);

                Bitmap bmp = new Bitmap(width, heighth, PixelFormat.Format24bppRgb);
                Rectangle rect = new Rectangle(new Point(0, 0), new Size(width, heighth));
                System.Drawing.Imaging.BitmapData bitmapData = bmp.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadWrite, bmp.PixelFormat);
                IntPtr ptr = bitmapData.Scan0;
                // Each row is copied on its own, so the bitmap stride padding is respected.
                for (int row = 0; row < heighth; row++)
                    System.Runtime.InteropServices.Marshal.Copy(buffer, row * width * 3, IntPtr.Add(ptr, row * bitmapData.Stride), width * 3);
                bmp.UnlockBits(bitmapData);
                this.pbJPEGResult.Image = bmp;
            }
        }

        /// <summary>
        /// Unchecking also fires this, so the flag always follows the Enabled button; each switch
        /// redraws the preview.
        /// </summary>
        private void rbOnePassEnabled_CheckedChanged(object sender, EventArgs e)
        {
            this._jpegOnepass = rbOnePassEnabled.Checked;
            FillTabJPEG();
        }

        /// <summary>
        /// The Disabled button has no handler; unchecking Enabled fires this one with false.
        /// </summary>
        private void rbSmoothEnabled_CheckedChanged(object sender, EventArgs e)
        {
            this._jpegDosmoothen = rbSmoothEnabled.Checked;
            FillTabJPEG();
        }

        /// <summary>
        /// A switch fires the handlers of both buttons, so the preview is decoded twice, and only
        /// the newly checked one sets the factor.
        /// </summary>
        private void rbScaleFactor1_CheckedChanged(object sender, EventArgs e)
        {
            if (rbScaleFactor1.Checked)
                this._jpegScaleFactor = 1;

            FillTabJPEG();
        }

        private void rbScaleFactor2_CheckedChanged(object sender, EventArgs e)
        {
            if (rbScaleFactor2.Checked)
                this._jpegScaleFactor = 2;

            FillTabJPEG();
        }

        private void rbScaleFactor4_CheckedChanged(object sender, EventArgs e)
        {
            if (rbScaleFactor4.Checked)
                this._jpegScaleFactor = 4;

            FillTabJPEG();
        }

        private void cbOverRideSettings_CheckedChanged(object sender, EventArgs e)
        {
            FillTabJPEG();
        }

        /// <summary>
        /// Sends the settings currently shown in the preview; nothing is sent without a handler.
        /// </summary>
        private void bAcceptJPEGSettings_Click(object sender, EventArgs e)
        {
            if (this.SetJpegDecodingSettings != null)
            {
                this.SetJpegDecodingSettings(this._jpegScaleFactor, this._jpegOnepass, this._jpegDosmoothen);
            }
        }

        #endregion

        #endregion

        #region Virtualcam and SensorControl

        /// <summary>
        /// Only asks a listener to create a virtual camera; this form adds nothing itself.
        /// </summary>
        private void bCreateNewVC_Click(object sender, EventArgs e)
        {
            if (CreateVirtualCam != null)
                CreateVirtualCam();
        }

        /// <summary>
        /// Clears every sensor link, then rebuilds the links from the sensor tree. Example: sensor
        /// "Front" &gt; server "TypeA" &gt; cameras "C1","C2" marks C1 and C2, in servers whose
        /// Type contains "TypeA", as linked to "Front". Servers left in the camera tree end
        /// unlinked.
        /// </summary>
        private void bAcceptSensorChanges_Click(object sender, EventArgs e)
        {
            // clearing link information
            _cameraServerConfig.CameraServers.ForEach(cs =>
            {
                cs.CameraWindowConfiguration.CameraWindows.ForEach(cw =>
                {
                    cw.sensorLink = false;
                    cw.sensorName = "";
                });
            });
            for (int i = 0; i < tvSensor.Nodes.Count; i++)
            {
                string newSensorName = tvSensor.Nodes[i].Text;
                for (int j = 0; j < tvSensor.Nodes[i].Nodes.Count; j++)
                {
                    var serverName = tvSensor.Nodes[i].Nodes[j].Text;
                    // Servers are matched by substring, cameras by their exact ID.
                    var configs = _cameraServerConfig.CameraServers.FindAll(cs => cs.Type.Contains(serverName));
                    foreach (CameraServer cs in configs)
                    {
                        foreach (var camWin in cs.CameraWindowConfiguration.CameraWindows)
                        {
                            for (int k = 0; k < tvSensor.Nodes[i].Nodes[j].Nodes.Count; k++)
                            {
                                if (camWin.ID == tvSensor.Nodes[i].Nodes[j].Nodes[k].Text)
                                {
                                    camWin.sensorLink = true;
                                    camWin.sensorName = newSensorName;
                                }
                            }
                        }
                    }
                }
            }

            // Rebuilding the combobox selects index 0 again, which rewires the sliders for the new
            // sensor layout.
            AddSensorsAndCams(this._cameraServerConfig);
        }
        #endregion

        /// <summary>
        /// Forwards the flag without refreshing the preview.
        /// </summary>
        private void chbShowCrossLayer_CheckedChanged(object sender, EventArgs e)
        {
            if(SetCrossLayerDisplayRenderer != null)
                SetCrossLayerDisplayRenderer(chbShowCrossLayer.Checked);
        }
        /// <summary>
        /// Raised only by chbShowCrossLayer_CheckedChanged with the checkbox state.
        /// </summary>
        public event SetCrossLayerDisplayRendererDelegate SetCrossLayerDisplayRenderer;
    }
}
