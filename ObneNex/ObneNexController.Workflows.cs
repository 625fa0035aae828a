/*
 * Adds toolbar check-state helpers and several workflows to the controller: importing serialized
 * marks onto an annotation edit layer, loading a point-cloud model from .ply files, preparing
 * camera-window masks and blending values, and building the camera blending panel. The export and
 * feature-extraction toggles all work the same way. They check the image-data workflow and an XML
 * configuration file, merge or remove that fragment, then configure named operators inside it.
 * Camera windows come from `_cameraServerConfiguration`, which the setup, panel and update methods
 * share. `InitCameraBlendingPanel` must run before `UpdateBlendingPanel`, because it creates the
 * knob controls that the update writes to.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Core.Controllers.AlsaLia;
using Core.Controllers.AlsaLia.Configuration;
using Core.Displays.Interfaces;
using Core.Layers.Interfaces;
using Core.Layers.Types;
using Core.Layers.Utils;
using Core.Maps.SMap;
using Core.Models.Types;
using Core.Utils.Gis;
using Core.Utils.HelperDialogs;
using Core.Utils.ZenneVik;
using Core.Utils.Sessions;
using Core.Utils.UserControls;
using Core.Utils.Types;
using Core.Views.BaseViews;
using Core.Views.Interfaces;
using ObneNex.Interfaces;
using Telviren.DataHandling.SQLite;
using WorkFlow.Interfaces;
using WorkFlow.Operators.DataHandling;
using WorkFlow.Operators.Interfaces;
using WorkFlow.Operators.Vision;
using WorkFlow.Operators.MachineLearning;
using WorkFlow.Utils.WorkFlowModifier;


namespace ObneNex
{
    public partial class ObneNexController : AlsaLia, IObneNexController
    {
        #region helper functions

        /// <summary>
        /// Only `ToolStripButton` and `CheckableToolStripDropDownButton` have a check state here;
        /// any other item type is left unchanged.
        /// </summary>
        private void SetToolStripItemChecked(ToolStripItem item, bool value)
        {
            if (item is ToolStripButton)
            {
                ((ToolStripButton)item).Checked = value;
            }
            if (item is CheckableToolStripDropDownButton)
            {
                ((CheckableToolStripDropDownButton)item).Checked = value;
            }
        }

        /// <summary>
        /// Returns false for any item type without a check state, so a plain `ToolStripItem` always
        /// reads as unchecked.
        /// </summary>
        private bool IsToolStripItemChecked(ToolStripItem item)
        {
            if (item is ToolStripButton)
            {
                return ((ToolStripButton)item).Checked;
            }
            if (item is CheckableToolStripDropDownButton)
            {
                return ((CheckableToolStripDropDownButton)item).Checked;
            }
            return false;
        }

        /// <summary>
        /// The tool name comes from the item's `Tag` when it holds a string, otherwise from its
        /// display `Text`. For example, a button with `Tag` null and `Text` "Zoom" looks up "Zoom".
        /// The result is whatever `ToolsManager.FindTool` returns for that name.
        /// </summary>
        private ITool GetToolFromButton(ToolStripItem button)
        {
            var toolname = button.Tag as string ?? button.Text;
            return ToolsManager.FindTool(toolname);
        }

        /// <summary>
        /// Gives the same answer as `IsToolStripItemChecked`: the `Checked` flag for the two
        /// checkable item types, false for everything else.
        /// </summary>
        private bool IsChecked(ToolStripItem item)
        {
            if (item is ToolStripButton)
            {
                return ((ToolStripButton)item).Checked;
            }
            if (item is CheckableToolStripDropDownButton)
            {
                return ((CheckableToolStripDropDownButton)item).Checked;
            }
            return false;
        }

        /// <summary>
        /// The early return after the `ToolStripButton` case means each item is set by at most one
        /// branch; unsupported item types are ignored.
        /// </summary>
        private void CheckItem(ToolStripItem item, bool @checked)
        {
            if (item is ToolStripButton)
            {
                ((ToolStripButton)item).Checked = @checked;
                return;
            }
            if (item is CheckableToolStripDropDownButton)
            {
                ((CheckableToolStripDropDownButton)item).Checked = @checked;
            }
        }
        #endregion

        #region importing

        /// <summary>
        /// Lets the user pick a file and adds every mark it holds to an annotation layer. It
        /// returns false on a cancelled dialog, a missing file, no annotation layer or an empty
        /// batch, and true once all marks are added.
        /// </summary>
        public bool SetMarkImport(bool enable)
        {
            var dlg = new System.Windows.Forms.OpenFileDialog();

            dlg.Title = "Select a Mark file";
            var result = dlg.ShowDialog();
            if (result != System.Windows.Forms.DialogResult.OK) return false;

            // Guards against a file removed between selection and reading; deserialization is only
            // attempted on an existing path.
            if (dlg.FileName == null || !File.Exists(dlg.FileName)) return false;

            // The layer currently being edited is preferred. Only when nothing is in edit mode
            // does the code fall back to the layer named "annotation" and put it into editing.
            IEditLayer elayer = _layerManager.EditLayer;
            var annotationLayer = elayer;
            if (annotationLayer == null)
            {
                ILayer layer = _layerManager.LayerByName("annotation");
                // Without an edit layer or an "annotation" layer there is nowhere to place marks,
                // so the user is told to open a stream or file first.
                if (layer == null)
                {
                    MessageBox.Show(
                        "No AnnotationLayer was found. Was there an display was opened? Please open a stream/file.",
                        "No annotationlayer", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                else annotationLayer = _layerManager.Edit(layer);
            }

            // The file is read as a collection of `SerializebleMarkInfo`; a batch with zero
            // entries counts as a failed import.
            var batch = GenericDeserializer<SerializebleMarkInfo>.Deserialize(dlg.FileName);
            if (batch.Count == 0)
            {
                return false;
            }
            // Marks are added one at a time, and each is committed inside
            // `SetMarkImportAddMarkToLayer`. Marks added before a failing one stay on the layer.
            foreach (var mark in batch)
            {
                SetMarkImportAddMarkToLayer(mark, annotationLayer);
            }
            return true;
        }

        /// <summary>
        /// Creates one feature per mark, placed at the GPS position that belongs to the mark's
        /// frame stamp. It sets the icon and title, then saves and commits immediately.
        /// </summary>
        private void SetMarkImportAddMarkToLayer(
            SerializebleMarkInfo mark,
            IEditLayer elayer)
        {
            // The mark file stores a frame stamp rather than coordinates, so the position is
            // looked up through `GetFrameGPSInfo`.
            var gps = GetFrameGPSInfo(mark.stamp);
            var feature = elayer.New(gps);
            // If the layer refuses to create a feature, the mark is skipped silently.
            if (feature != null)
            {
                // The generic name "mark.icon" maps to the built-in "pin_orange" icon. Any other
                // name is reduced to its bare file name, so "icons/flag.png" becomes "flag".
                var icon = "mark.icon".Equals(mark.iconName) ? "pin_orange" : Path.GetFileNameWithoutExtension(mark.iconName);
                // The converted annotation element gets the GPS position and title directly when
                // the feature converts. The feature attributes below are set either way.
                var element = AnnotationLayer.Convert(feature.Feature);
                if (element != null)
                {
                    element.GpsInfo = gps;
                    element.Title = "mark";
                }
                feature.Feature.Attributes["icon"] = icon;
                feature.Feature.Attributes["title"] = "mark";
                // `Save` writes this feature and `Commit` finalizes the edit, once per mark,
                // rather than one commit after the whole batch.
                feature.Save();
                elayer.Commit();
            }
        }
        #endregion





        #region 3dmodel
        /// <summary>
        /// Looks for .ply files in the folder of the currently opened file and shows the point
        /// cloud as a "3D Model" layer. Nothing happens when no file is open or the folder has no
        /// .ply file.
        /// </summary>
        public void LoadModel()
        {
            if (CurrentFile == null)
                return;

            if (CurrentFile == null) return;

            var fileName = Path.GetDirectoryName(CurrentFile);

            string[] fileCollection = Directory.GetFiles(fileName, "*.ply");

            if (fileCollection.Length == 0) return;

            List<ColorPoint> mesh = null;
            var opticalFlow = new List<ColorPoint>();
            var ofpcVectors = new List<ColorPoint>();
            // Each file is read in turn, but `mesh` is overwritten each time, so only the last
            // file returned by `Directory.GetFiles` ends up in the layer.
            foreach (var file in fileCollection)
            {
                mesh = PointCloud.ReadFromPly(file);
            }

            // The optical-flow and vector lists are passed empty; the layer starts with the mesh
            // points only.
            _model3DLayer = new Model3DLayer(mesh, opticalFlow, ofpcVectors);
            _model3DLayer.Name = "3D Model";
            LayerManager.Add(_model3DLayer);
        }
        #endregion


        /// <summary>
        /// Prepares every camera window for display in one of three ways. A single spherical camera
        /// server gets per-stream alpha masks from embedded resources. A folder with a setup.pto
        /// file is passed to `ProcessHuginPTO`. All other setups get masks and blending values per
        /// window, plus default yaw and drawing order.
        /// </summary>
        public void SetUpCameraWindows()
        {
            var cameraWindows = _cameraServerConfiguration.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows).ToList();
            // Returning when there are no windows also ensures that at least one camera server
            // exists before `CameraServers[0]` is read below.
            if (cameraWindows.Count == 0) return; // Nothing to do

            var blendingview = _display.View as ISupportBlending;
            // Only the type of the first server is checked; the branch also requires that there is
            // exactly one server.
            var isSingleCamera = _cameraServerConfiguration.CameraServers[0].Type == "LadyBug" ||
                        _cameraServerConfiguration.CameraServers[0].Type == "ProcessedLadyBug";
            if (_cameraServerConfiguration.CameraServers.Count == 1 && isSingleCamera != false)
            {
                // convert to aplpha mask

                foreach (var cw in cameraWindows)
                {
                    if (blendingview != null)
                    {
                        // A mask is loaded only when the window has none, so an existing mask is
                        // reused. The resource index is zero-based: `StreamIndex` 1 loads
                        // "alphamask_0.jpg".
                        if (cw.Mask == null)
                            cw.Mask = CreateAlphaMask(
                                "ObneNex.Resources.alphamask_" + (cw.StreamIndex - 1) + ".jpg",
                                cw);
                        // Masks are only created and pushed when the view supports blending;
                        // without it, this branch changes nothing.
                        blendingview.SetMask(cw.StreamIndex, cw.Mask.MIplImage.imageData, cw.Mask.Width, cw.Mask.Height);
                    }
                }
                return;
            }
            // hugin?
            if (File.Exists(Path.GetDirectoryName(CurrentFile) + "\\setup.pto"))
            {
                ProcessHuginPTO(blendingview, _cameraServerConfiguration);
                return;
            }

            foreach (var cameraServer in _cameraServerConfiguration.CameraServers)
            {
                foreach (var cw in cameraServer.CameraWindowConfiguration.CameraWindows)
                {
                    // Windows still using the old blending parameters are reset to zero blend and
                    // crop before their mask is rebuilt.
                    if (!cw.UsesNewBlendingParameters())
                    {
                        UpdateBlendingParameters(cw);
                    }
                    // `UpdateMask` runs for every window even without a blending view, so
                    // `cw.Mask` is refreshed before it is read on the next line.
                    UpdateMask(cw, _cameraServerConfiguration);
                    if (blendingview != null)
                        blendingview.SetMask(cw.StreamIndex, cw.Mask.MIplImage.imageData, cw.Mask.Width, cw.Mask.Height);
                }
            }
            // Configurations whose description ends in " - stitched by hugin" keep their own yaw,
            // mesh and drawing order; only other setups get defaults.
            if (_cameraServerConfiguration.Description == null
                || !_cameraServerConfiguration.Description.EndsWith(" - stitched by hugin"))
            {
                // initialize mesh yaw
                if (cameraWindows.All(cw => cw.MeshYaw == 0 && cw.MeshPitch == 0 && (cw.Mesh == null || !cw.Mesh.Any())))
                {
                    // Yaw defaults are applied only when every window has zero yaw, zero pitch and
                    // no mesh points. The windows are then spread evenly around 360 degrees: with
                    // 4 windows, `delta` is 90 and yaws become 0, 90, 180 and 270.
                    var delta = 360.0 / cameraWindows.Count;
                    for (int i = 0; i < cameraWindows.Count; i++)
                    {
                        cameraWindows[i].MeshYaw = i * delta;
                        cameraWindows[i].ResetMesh(0);
                    }
                }
                // initialize draw order
                if (cameraWindows.All(cw => cw.DrawingOrder == 0))
                {
                    // When all drawing orders are zero, each window is drawn in the order of its
                    // stream index.
                    foreach (var cameraWindow in cameraWindows)
                    {
                        cameraWindow.DrawingOrder = cameraWindow.StreamIndex;
                    }
                }
            }
        }

        /// <summary>
        /// Shows a warning whenever configuration fails, which includes the user cancelling the
        /// folder dialog.
        /// </summary>
        public bool SetStreamEquirerectangularToDisk(bool enable)
        {
            var success = ConfigureStreamEquirerectangularToDisk(enable);
            if (!success) MessageBox.Show("Failed: Export Panoramic", "ObneNex", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return success;
        }

        /// <summary>
        /// Enabling asks for a target folder and an output size, then merges the
        /// StreamEquiRectangular.xml fragment into the image workflow. It then configures the
        /// converter and disk-writer operators by name. Disabling removes the same fragment. Any
        /// failure is written to the console and returns false.
        /// </summary>
        private bool ConfigureStreamEquirerectangularToDisk(bool enable)
        {
            IWorkFlow workflow = this.ImageDataWorkflow;
            CameraServerConfiguration camControl = this.CameraServerConfig;
            
            string filename = ConfigurationHelper.GetAbsoluteConfigurationPath("StreamEquiRectangular.xml");

            // Both the workflow and the configuration file must exist before anything is merged or
            // removed.
            if (workflow == null)
            {
                System.Console.WriteLine("WorkFlow was null @ StreamEquiRectangular Control");
                return false;
            }

            if (!File.Exists(filename))
            {
                System.Console.WriteLine("Config file {0} was not found @ StreamEquiRectangular Control", filename);
                return false;
            }

            if (enable)
            {
                try
                {
                    var dialog = new System.Windows.Forms.FolderBrowserDialog();
                    dialog.Description = "Select a destination folder.";
                    string targetpath = null;
                    if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        targetpath = dialog.SelectedPath;
                    }

                    // Cancelling the folder dialog returns before the workflow is changed.
                    if (targetpath == null) return false;

                    var select = new ComboBoxDialog<string, System.Drawing.Size>();

                    // Every offered size has a 2:1 width-to-height ratio, as a full 360 by 180
                    // degree panorama needs. The dictionary keys are the labels shown in the combo
                    // box.
                    var resol = new Dictionary<string, System.Drawing.Size>();
                    resol.Add("1280 x 640", new System.Drawing.Size(1280, 640));
                    resol.Add("1600 x 800", new System.Drawing.Size(1600, 800));
                    resol.Add("4096 x 2048", new System.Drawing.Size(4096, 2048));
                    resol.Add("5400 x 2700", new System.Drawing.Size(5400, 2700));

                    select.DataSource(resol);
                    select.Title("ObneNex");
                    select.Label("Select Dimension [WxH]");
                    select.Size(new System.Drawing.Size(240,120));
                    select.Invoke();

                    var dimension = select.Result();

                    // The merge happens after both dialogs, so the operators looked up by name
                    // below exist only from this point.
                    WorkFlowModifier.MergeWorkFlow(workflow, filename);


                    // Output files go to the chosen folder under the prefix "Equirectangular_nr_".
                    var setting = new Dictionary<string, string>();
                    setting.Add("targetpath", targetpath);
                    setting.Add("imagename", "Equirectangular_nr_"); ;

                    var dimensionSettings = new Dictionary<string, string>();
                    dimensionSettings.Add("width", dimension.Width.ToString());
                    dimensionSettings.Add("height", dimension.Height.ToString());

                    // The "Convert2equirectangular" operator receives the camera configuration and
                    // the chosen width and height. The "STREAM_SaveLordeTec2Disk" operator
                    // receives the target folder and file prefix.
                    WorkFlowModifier.SetOperatorBy<IHasCameraServerConfiguration, Core.Models.Types.CameraServerConfiguration>(workflow, camControl, "Convert2equirectangular");
                    WorkFlowModifier.SetOperatorBy<IHasDictionary, System.Collections.Generic.IDictionary<string,string>>(workflow, dimensionSettings, "Convert2equirectangular");
                    WorkFlowModifier.SetOperatorBy<IHasDictionary, System.Collections.Generic.IDictionary<string,string>>(workflow, setting, "STREAM_SaveLordeTec2Disk");

                }
                catch (Exception ex)
                {
                    System.Console.WriteLine("Error occured at SetStreamEquirerectangularToDisk :: " + ex.ToString());
                    return false;
                }

            }
            else
            {
                try
                {
                    // Removes the same fragment that enabling merged, identified by the same
                    // configuration file.
                    WorkFlowModifier.RemoveWorkFlow(workflow, filename);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine("Error occured at SetStreamEquirerectangularToDisk :: " + ex.ToString());
                    return false;
                }
            }
            return true;
        }



        /// <summary>
        /// Sets `_useVariableHeight` to the given value.
        /// </summary>
        private void SetVariableHeight(bool enabled)
        {
            if (enabled) _useVariableHeight = true;
            else
                _useVariableHeight = false;
        }

        /// <summary>
        /// Merges or removes VideoExport.xml in the image workflow; failures are only written to
        /// the console, and no result is returned.
        /// </summary>
        public void SetVideoExport(bool enable)
        {
            IWorkFlow workflow = this.ImageDataWorkflow;
            CameraServerConfiguration camControl = this.CameraServerConfig;
            string filename = ConfigurationHelper.GetAbsoluteConfigurationPath("VideoExport.xml");

            if (workflow == null)
            {
                System.Console.WriteLine("WorkFlow was null @ VideoExport Control");
                return;
            }

            if (!File.Exists(filename))
            {
                System.Console.WriteLine("Config file {0} was not found @ VideoExport Control", filename);
                return;
            }

            if (enable)
            {
                WorkFlowModifier.MergeWorkFlow(workflow, filename);
            }
            else
            {
                WorkFlowModifier.RemoveWorkFlow(workflow, filename);
            }

            // Runs after either branch, so the camera configuration is handed to
            // "VIDEOEXPORT_Convert2equirectangular" on removal as well as on merge.
            WorkFlowModifier.SetOperatorBy<IHasCameraServerConfiguration, Core.Models.Types.CameraServerConfiguration>(workflow, camControl, "VIDEOEXPORT_Convert2equirectangular");
        }

        /// <summary>
        /// The `sender` is not used; only `active` decides whether feature extraction is merged or
        /// removed, and the user is warned if that fails.
        /// </summary>
        public void EnableSiftExtraction(object sender, bool active)
        {
            var success = ConfigureVisionFeatureExtraction(active);

            if (!success)
                MessageBox.Show("Failed: EnableSiftExtraction", "ObneNex", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        /// <summary>
        /// Enabling merges FeatureExtraction.xml and opens a SQLite "frames.sqlite" file in the
        /// current recording folder. It then connects the extraction, storage and matching
        /// operators to that database and to the live GPS position. Disabling disposes the database
        /// provider held by the storage operator and removes the fragment.
        /// </summary>
        private bool ConfigureVisionFeatureExtraction(bool enable)
        {
            IWorkFlow workflow = this.ImageDataWorkflow;
            string filename = ConfigurationHelper.GetAbsoluteConfigurationPath("FeatureExtraction.xml");

            if (workflow == null)
            {
                System.Console.WriteLine("WorkFlow was null @ FeatureExtraction Control");
                return false;
            }

            if (!File.Exists(filename))
            {
                System.Console.WriteLine("Config file {0} was not found @ VisionFeatureExtraction Control", filename);
                return false;
            }

            if (enable)
            {
                try
                {
                    WorkFlowModifier.MergeWorkFlow(workflow, filename);

                    // One provider instance is shared by the storage operator and the matching
                    // form, so both work on the same database file.
                    var persistenceProvider = new SQLitePersistenceProvider();
                    persistenceProvider.Open(Path.Combine(StorageClient.GetCurrentRecordingPath(), "frames.sqlite"));

                    IBaseOperator storeFeaturesOperator = WorkFlowModifier.GetOperatorBy<FeatureStore>(ImageDataWorkflow, "SaveFeatures");
                    IBaseOperator matchDataOperator = WorkFlowModifier.GetOperatorBy<FeatureMatching>(ImageDataWorkflow, "FeatureMatching");

                    IBaseOperator featureExtractionOperator = WorkFlowModifier.GetOperatorBy<FeatureExtraction>(ImageDataWorkflow, "FeatureExtraction");
                    FeatureStore storeFeatures = storeFeaturesOperator as WorkFlow.Operators.DataHandling.FeatureStore;
                    FeatureMatching matchdata = matchDataOperator as FeatureMatching;
                    FeatureExtraction featureExtraction = featureExtractionOperator as FeatureExtraction;

                    // Operators are configured only if all three named operators are found with
                    // the expected types. If any is missing, the fragment stays merged without
                    // this setup and the method still returns true.
                    if (storeFeatures != null && matchdata != null && featureExtraction != null)
                    {
                        // The delegates read `LastGPSPosition` each time they are called, so
                        // features are tagged with the position current at extraction time, not at
                        // setup time.
                        storeFeatures.GetGPS = () => { return LastGPSPosition; };
                        featureExtraction.GetGPS = () => { return LastGPSPosition; };
                        // Extraction is set to cover all cameras and all frames.
                        featureExtraction.ExtractCamIds(WorkFlow.Operators.MachineLearning.FeatureExtraction.EXTRACTION.ALL);
                        featureExtraction.ExtractFrameIds(WorkFlow.Operators.MachineLearning.FeatureExtraction.EXTRACTION.ALL);
                        storeFeatures.PersistenceProvider = persistenceProvider;

                        // The matching form gets the database, recording folder, camera
                        // configuration, the frames-database generator and the extraction
                        // settings. Each `Form()` call is used to set one property.
                        matchdata.Form().Provider = persistenceProvider;
                        matchdata.Form().CurrentRecordingPath = StorageClient.GetCurrentRecordingPath();
                        matchdata.Form().CameraServerConf = CameraServerConfig;
                        matchdata.Form().CreateDB = this.GenerateFramesDatabase;
                        matchdata.Form().ExtractCamIds = featureExtraction.ExtractCamIds;
                        matchdata.Form().ExtractFrames = featureExtraction.ExtractFrames;

                        matchdata.Form().StoreDescriptors = storeFeatures.StoreDescriptor;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
            else
            {
                IBaseOperator storeFeaturesOperator = WorkFlowModifier.GetOperatorBy<FeatureStore>(ImageDataWorkflow, "SaveFeatures");
                FeatureStore storeFeatures = storeFeaturesOperator as WorkFlow.Operators.DataHandling.FeatureStore;

                // Disposing the provider here also closes the database the matching form was
                // given, since both hold the same instance.
                if (storeFeatures.PersistenceProvider != null)
                {
                    storeFeatures.PersistenceProvider.Dispose();
                }

                WorkFlowModifier.RemoveWorkFlow(workflow, filename);
            }


            return true;
        }

        /// <summary>
        /// Copies one window's blend, crop and opacity values into the knob controls created by
        /// `InitCameraBlendingPanel`. Windows still on old parameters are reset first, so the knobs
        /// show zeros for them.
        /// </summary>
        private void UpdateBlendingPanel(CameraWindow cw)
        {
            if (!cw.UsesNewBlendingParameters())
            {
                UpdateBlendingParameters(cw);
            }

            _blendingControls.SetValue("blend left", (decimal)cw.BlendLeft.Value);
            _blendingControls.SetValue("blend right", (decimal)cw.BlendRight.Value);
            _blendingControls.SetValue("blend up", (decimal)cw.BlendUp.Value);
            _blendingControls.SetValue("blend down", (decimal)cw.BlendDown.Value);

            _croppingControls.SetValue("crop left", (decimal)cw.CropLeft.Value);
            _croppingControls.SetValue("crop right", (decimal)cw.CropRight.Value);
            _croppingControls.SetValue("crop up", (decimal)cw.CropUp.Value);
            _croppingControls.SetValue("crop down", (decimal)cw.CropDown.Value);

            // Opacity is updated only when the window has a mask intensity; otherwise the knob
            // keeps its previous value.
            if (cw.MaskIntensity != null)
            {
                _maskIntensityControls.SetValue("opacity", (decimal)cw.MaskIntensity.Value);
            }
        }

        /// <summary>
        /// Sets all four blend and all four crop values to 0. Mask intensity is set to 1 only when
        /// missing, so an existing intensity is kept.
        /// </summary>
        private void UpdateBlendingParameters(CameraWindow cw)
        {
            cw.BlendLeft = 0;
            cw.BlendRight = 0;
            cw.BlendDown = 0;
            cw.BlendUp = 0;

            cw.CropDown = 0;
            cw.CropLeft = 0;
            cw.CropRight = 0;
            cw.CropUp = 0;

            if (cw.MaskIntensity == null)
            {
                cw.MaskIntensity = 1;
            }
        }

        /// <summary>
        /// Builds the collapsible "camera blending" panel with three knob groups: crop, blend and
        /// opacity. It seeds them from the first camera window and adds the panel to `_cpa`. This
        /// must run before `UpdateBlendingPanel`, which writes to these controls.
        /// </summary>
        private void InitCameraBlendingPanel()
        {
            CollapsiblePanel blendingPanel = new CollapsiblePanel();
            blendingPanel.HeaderText = "camera blending";

            List<LabelledKnobControlSettings> knobControlsBlending = new List<LabelledKnobControlSettings>();
            List<LabelledKnobControlSettings> knobControlsCropping = new List<LabelledKnobControlSettings>();
            List<LabelledKnobControlSettings> knobControlsMask = new List<LabelledKnobControlSettings>();

            // set some default values... 
            decimal blendLeftValue = 0;
            decimal blendRightValue = 0;
            decimal blendDownValue = 0;
            decimal blendUpValue = 0;
            decimal cropLeftValue = 0;
            decimal cropRightValue = 0;
            decimal cropDownValue = 0;
            decimal cropUpValue = 0;

            // Without a configuration or camera windows, every knob starts at 0, including
            // opacity.
            decimal maskIntensity = 0;

            if (_cameraServerConfiguration != null)
            {
                var cameraWindows = _cameraServerConfiguration.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows).ToList();
                foreach (var cw in cameraWindows)
                {
                    // Old-style windows are normalized here too, so the first window's values
                    // below read as zeros instead of old settings.
                    if (!cw.UsesNewBlendingParameters())
                    {
                        UpdateBlendingParameters(cw);
                    }
                }
                if (cameraWindows.Count > 0)
                {
                    // Only the first window seeds the knobs; other windows may hold different
                    // values until `UpdateBlendingPanel` shows them.
                    blendLeftValue = (decimal)cameraWindows[0].BlendLeft.Value;
                    blendRightValue = (decimal)cameraWindows[0].BlendRight.Value;
                    blendDownValue = (decimal)cameraWindows[0].BlendDown.Value;
                    blendUpValue = (decimal)cameraWindows[0].BlendUp.Value;
                    cropLeftValue = (decimal)cameraWindows[0].CropLeft.Value;
                    cropRightValue = (decimal)cameraWindows[0].CropRight.Value;
                    cropDownValue = (decimal)cameraWindows[0].CropDown.Value;
                    cropUpValue = (decimal)cameraWindows[0].CropUp.Value;

                    if (cameraWindows[0].MaskIntensity != null)
                    {
                        // Opacity is clamped to the knob range 0 to 1, for example 1.3 becomes 1.0
                        // and -0.2 becomes 0.
                        maskIntensity = Math.Max(Math.Min((decimal)cameraWindows[0].MaskIntensity.Value, 1.0m), 0.0m);
                    }
                }
            }

            // Blend and crop knobs share a range of 0 to 50 in whole steps. Initial values outside
            // that range come straight from the window, with no clamping.
            knobControlsBlending.Add(new LabelledKnobControlSettings
            {
                Label = "blend left",
                InitialValue = blendLeftValue,
                MinValue = 0,
                MaxValue = 50,
                MouseResolution = 1,
                TickSize = 1
            });
            knobControlsBlending.Add(new LabelledKnobControlSettings
            {
                Label = "blend right",
                InitialValue = blendRightValue,
                MinValue = 0,
                MaxValue = 50,
                MouseResolution = 1,
                TickSize = 1
            });

            knobControlsBlending.Add(new LabelledKnobControlSettings
            {
                Label = "blend up",
                InitialValue = blendUpValue,
                MinValue = 0,
                MaxValue = 50,
                MouseResolution = 1,
                TickSize = 1
            });

            knobControlsBlending.Add(new LabelledKnobControlSettings
            {
                Label = "blend down",
                InitialValue = blendDownValue,
                MinValue = 0,
                MaxValue = 50,
                MouseResolution = 1,
                TickSize = 1
            });

            knobControlsCropping.Add(new LabelledKnobControlSettings
            {
                Label = "crop left",
                InitialValue = cropLeftValue,
                MinValue = 0,
                MaxValue = 50,
                MouseResolution = 1,
                TickSize = 1
            });

            knobControlsCropping.Add(new LabelledKnobControlSettings
            {
                Label = "crop right",
                InitialValue = cropRightValue,
                MinValue = 0,
                MaxValue = 50,
                MouseResolution = 1,
                TickSize = 1
            });

            knobControlsCropping.Add(new LabelledKnobControlSettings
            {
                Label = "crop up",
                InitialValue = cropUpValue,
                MinValue = 0,
                MaxValue = 50,
                MouseResolution = 1,
                TickSize = 1
            });

            knobControlsCropping.Add(new LabelledKnobControlSettings
            {
                Label = "crop down",
                InitialValue = cropDownValue,
                MinValue = 0,
                MaxValue = 50,
                MouseResolution = 1,
                TickSize = 1
            });

            // Opacity moves in steps of 0.05 between 0 and 1.
            knobControlsMask.Add(new LabelledKnobControlSettings
            {
                Label = "opacity",
                InitialValue = maskIntensity,
                MinValue = 0.0m,
                MaxValue = 1.0m,
                MouseResolution = 0.05m,
                TickSize = 0.05m
            });


            // Groups are stacked vertically, with cropping at y 0, blending at y 110 and opacity
            // at y 220, inside a 300 by 330 content area. Each group's change event has its own
            // handler.
            _blendingControls = new GroupedLabelledKnobControl();
            _blendingControls.Init(knobControlsBlending, 3);
            _blendingControls.Location = new Point(0, 110);
            _blendingControls.ValueChanged += blendingControls_ValueChanged;

            this._croppingControls = new GroupedLabelledKnobControl();
            this._croppingControls.Location = new Point(0, 0);
            this._croppingControls.Init(knobControlsCropping, 3);
            this._croppingControls.ValueChanged += croppingControls_ValueChanged;

            this._maskIntensityControls = new GroupedLabelledKnobControl();
            this._maskIntensityControls.Init(knobControlsMask, 3);
            this._maskIntensityControls.Location = new Point(0, 220);
            this._maskIntensityControls.ValueChanged += maskIntensityControls_ValueChanged;



            blendingPanel.ContentPanel.Controls.Add(_croppingControls);
            blendingPanel.ContentPanel.Controls.Add(_blendingControls);
            blendingPanel.ContentPanel.Controls.Add(_maskIntensityControls);
            blendingPanel.ContentSize = new Size(300, 330);

            // The panel appears only after it is added to `_cpa`; the three knob groups are held
            // in fields for later updates.
            this._cpa.AddItem(blendingPanel);
        }
    }
}
