/*
 * Display side of the controller: it handles snapshots, overlay and view-control toggles, zooming,
 * and the camera windows, thumbnails and external windows that show each incoming image frame. GPS
 * fixes and poses move the 3D view through a yaw/pitch/roll correction, then every GL feature
 * renderer and the 3D model renderer are updated. A new camera server configuration is stored,
 * pushed to the view and thumbnails, and its window meshes are turned into quads before the
 * current frame is loaded again. Main-form menu events are forwarded to the session controller and
 * tile download dialog, and the form is updated on its UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BaseApplication;
using Core.Controllers.AlsaLia;
using Core.Displays.Interfaces;
using Core.Displays.PlayerCtrl;
using Core.Interfaces;
using Core.Layers.GenericOverlay;
using Core.Layers.Interfaces;
using Core.Layers.Types;
using Core.Layers.Utils;
using Core.Maps.SMap;
using Core.Maps.SMap.LayerRenderers;
using Core.Models;
using Core.Models.Types;
using Core.Utils.FDO.EasyBuilder;
using Core.Utils.GenericHelpForms;
using Core.Utils.Gis;
using Core.Utils.HelperDialogs;
using Core.Utils.ZenneVik;
using Core.Utils.InstalledPrograms;
using Core.Utils.OpenGL;
using Core.Utils.Sessions;
using Core.Utils.Types;
using Core.Utils.UserControls;
using Core.Utils.ViewDirectionControl;
using Core.Views.OpenGL;
using Core.Views.OpenGL.LayerRenderers;
using Core.Visualizers.SensorData;
using Core.Visualizers.SurfaceMeasurement;
using Core.Visualizer.LayerScripts;
using Core.Visualizers.Annotations;
using Core.Visualizers.NClickMeasurement;
using Core.Visualizers.LayerManager;
using Core.Views.Interfaces;
using Core.Visualizers.OrthoProjection;
using GeoAPI.Geometries;
using ObneNex.Interfaces;
using log4net;
using NetTopologySuite.Geometries;
using OpenTK;
using SharpMap.Rendering.Symbolizer;
using WeifenLuo.WinFormsUI.Docking;
using WorkFlow.Operators.DataHandling;
using WorkFlow.Operators.Interfaces;
using WorkFlow.Operators.MachineLearning;
using WorkFlow.Operators.Vision;
using WorkFlow.Utils.WorkFlowModifier;

namespace ObneNex
{
    using SaveFileDialog = System.Windows.Forms.SaveFileDialog;

    public partial class ObneNexController : AlsaLia, IObneNexController
    {
        /// <summary>
        ///     Create an Snapshot
        /// </summary>
        public override void display_TakeSnapShotEvent()
        {
            // The suggested name comes from the last GPS fix or, without one, from the current
            // time.
            var fileName = GenerateSnapShotFilename();

            var saveFileDialog = new SaveFileDialog
            {
                Filter = "Bitmap|*.bmp|JPEG|*.jpeg|PNG|*.png",
                FileName = fileName
            };
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                // The captured image is disposed when the block ends. A null capture ends the
                // method after the dialog was accepted, so no file is written.
                using (var image = _mediator.CaptureScreen())
                {
                    if (image == null)
                        return;
                    image.Save(saveFileDialog.FileName);
                }
            }
        }

        public void EnableCompass(bool visible)
        {
            // Nothing is changed unless exactly one CompassLayerRenderer is in the list.
            if ((_glFeatureLayerRenderers == null) || (_glFeatureLayerRenderers.Count < 1))
                return;
            // All compass renderers are collected so their count can be checked: with two
            // compasses, c stays null and neither is toggled.
            var compasses = _glFeatureLayerRenderers.OfType<CompassLayerRenderer>().ToList();
            var c = compasses.Count == 1 ? compasses[0] : null;
            if (c != null)
                c.Visible = visible;
        }

        public void EnableViewControl(string type, bool visible)
        {
            // A null type becomes "null" so ToUpper cannot throw; it then falls to the default
            // branch. The comparison ignores case, so "cosinechange" also matches.
            type = type == null ? "null" : type;
            switch (type.ToUpper())
            {
                case "COSINECHANGE":
                    if (visible)
                    {
                        // The controller is created once, on first show, and bound to the view
                        // current at that moment; later calls reuse it.
                        if (_viewControllerCosineChange == null)
                        {
                            _viewControllerCosineChange = new CosineChange();
                            _viewControllerCosineChange.Add(_display.View as ICanSetViewDirection);
                        }
                        // Start is called on every visible request, even if the controller is
                        // already running.
                        _viewControllerCosineChange.Start();
                    }
                    else if (_viewControllerCosineChange != null)
                    {
                        // Hiding before the controller was ever created does nothing.
                        _viewControllerCosineChange.Stop();
                    }
                    break;
                default:
                    Console.WriteLine($@"View controller {type}undefined");
                    break;
            }
        }

        /// <summary>
        ///     Loads the modules of the main form.
        /// </summary>
        /// <param name="splash"></param>
        public void LoadModules(Splash splash)
        {
            _mainform.LoadModules(splash);
        }

        public void ManageCurrentFeatureSelection()
        {
            var dlg = new SelectFeaturesDialog(_mediator.SelectionManager);
            dlg.ShowDialog();
        }

        public override void ProcessImage(List<Pair<int, LordeTec>> data)
        {
            if (data == null || data.Count <= 0) return;

            // When any pair carries an error, an error string is stored under the current frame
            // index, replacing an earlier one for that index.
            if (data.Any(x => !string.IsNullOrEmpty(x.Second.Error)))
                Errors[CurrentFrameIndex] = data.FirstOrDefault().Second.Error;

            DisplayAsObneNexDisplay.NewImages(data);

            // During playback the thumbnails are skipped unless _updateTumbnailview is set; when
            // paused they always get the frame.
            if (IsNotPlaying || _updateTumbnailview)
                ThumbnailDisplay.NewImages(data);

            DisplayExternalWindow(data);
        }

        public void RemoveSetGpsEvent(SetGPSInfoDelegate del)
        {
            // Removing a delegate that was never added leaves the event unchanged.
            _setGPSInfoEvent -= del;
        }

        public void RenderSelectedFeaturesInSimpleFeatureRenderer()
        {
            // Only show one instance of the selected features simple feature renderer view
            if (SimpelFeatureViewForm.Active()) return;
            // No selection means no view is opened.
            if (_mediator.SelectionManager.SelectedFeatures.Count() <= 0) return;

            var layerOptions = new Dictionary<ILayer, Dictionary<string, object>>();

            var glFeatureLayerRenderers = _mediator.LayerRendererManager.Renderers.OfType<GLFeatureLayerRenderer>().ToList();

            // One options entry is built per distinct containing layer, so features sharing a
            // layer reuse the first entry.
            foreach (var sel in _mediator.SelectionManager.SelectedFeatures)
            {
                if (!layerOptions.ContainsKey(sel.ContainingLayer))
                {
                    GLFeatureLayerRenderer layerRenderer = glFeatureLayerRenderers.Where(x => x.Layer == sel.ContainingLayer).FirstOrDefault();
                    // The cast requires the renderer's Options to be a Dictionary<string, object>.
                    // Layers without a GL feature renderer get an empty dictionary.
                    if (layerRenderer != null)
                        layerOptions.Add(sel.ContainingLayer, (Dictionary<string, object>)layerRenderer.Options);
                    else
                        layerOptions.Add(sel.ContainingLayer, new Dictionary<string, object>());
                }
            }

            // The form is shown, owned by the main form, before the features are loaded into it.
            var form = new SimpelFeatureViewForm();
            form.Show(_mainform);
            form.LoadFeatures(_mediator.SelectionManager.SelectedFeatures, layerOptions);
        }

        public override void SetGPSInfo(object o)
        {
            // Without a display the base class handles the fix on its own.
            if (_display == null)
            {
                base. SetGPSInfo(o);
                return;
            }

            var localGPSInfo = o as SerializebleGPSInfo;
            // With a display, objects that are not SerializebleGPSInfo are ignored.
            if (localGPSInfo == null)
            {
                return;
            }

            // The altitude moves into _cameraHeight and is zeroed on the received object itself,
            // so LastGPSPosition and the caller's object both hold altitude 0 from here on.
            if (_useVariableHeight)
            {
                _cameraHeight = localGPSInfo.altitude;
                localGPSInfo.altitude = 0;
            }

            LastGPSPosition = localGPSInfo;
            var fovChange = _display.View as IHaveFieldOfView;

            // Views with a field of view also pass the combined azimuth from GetAzimuth and the
            // current field of view to the base class.
            if (fovChange != null)
            {
                var azimuth = GetAzimuth(_display.View);
                base.SetGPSInfo(LastGPSPosition, azimuth, fovChange.GetFieldOfView());
            }
            else
            {
                base.SetGPSInfo(o);
            }

            ApplyYawPitchRollCorrection(localGPSInfo);

            UpdatePositionProvider();

            // The renderer collection stays locked by the using block while each GL feature
            // renderer is updated.
            using (var renderers = LayerRendererManager.Get(_display.RendererProvider))
            foreach (GLFeatureLayerRenderer renderer in renderers.Renderers.OfType<GLFeatureLayerRenderer>())
            {
                UpdateLayerRenderer(renderer);
            }

            if (_model3DLayerRenderer != null)
            {
                UpdateLayerRenderer(_model3DLayerRenderer);
                // The 3D model follows the frame index of the GPS fix.
                _model3DLayerRenderer.CurrentFrameIndex = LastGPSPosition.index;
            }
        }

        public override void SetPose(IPose pose)
        {
            if (_display == null)
            {
                base.SetPose(pose);
                return;
            }

            // With a display present, the pose only feeds the yaw/pitch/roll correction; the base
            // class is not called.
            ApplyYawPitchRollCorrection(pose);
        }
        
        public void SettingsChanged(CameraServerConfiguration configuration)
        {
            // Quads are rebuilt from the new configuration before the view is redrawn, so the
            // redraw uses them.
            CreateAndSetQuads(configuration);
            base.Display.View.RenderDisplay();
        }

        public void ShowMainForm()
        {
            _mainform.Focus();
            // Application.Run runs the message loop on the calling thread and returns only when
            // the main form closes.
            Application.Run(_mainform);
        }

        protected override List<ILayerRenderer> GetLayerRenderer(ICanRenderLayers viewer, ILayer layer)
        {
            return base.GetLayerRenderer(viewer, layer);
        }

        protected override void OnFileOpened(string file)
        {
            // Calls from other threads are queued with BeginInvoke and run this method again on
            // the UI thread, where InvokeRequired is false; the caller does not wait.
            if (_mainform.InvokeRequired)
            {
                _mainform.BeginInvoke(new Action(() =>
                {
                    OnFileOpened(file);
                }));

                return;
            }
            base.OnFileOpened(file);
            // Recording controls are enabled only after the base class has handled the file.
            _mainform.EnableControlsForRecordings(true);
        }

        protected override void OnProgressChanged(ProgressChangedEventArgs args)
        {
            _mainform.ShowProgress(args);
            base.OnProgressChanged(args);
        }

        protected override void ShowRecorder()
        {
            _mainform.ShowRecorderContent();
        }

        protected override void UpdateRenderMode(string mode)
        {
            _display.ChangeActiveDisplay(mode);
        }

        /// <summary>
        /// Replaces all illegal filename chars with an underscore
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        private static string StripInvalidCharsFromFilename(string result)
        {
            // Example: "Snapshot-a:b" becomes "Snapshot-a_b", since ':' is among the invalid file
            // name characters.
            char[] illegalFilenameChars = Path.GetInvalidFileNameChars();
            var stringBuilder = new StringBuilder();
            foreach (var c in result)
            {
                stringBuilder.Append(illegalFilenameChars.Contains(c) ? '_' : c);
            }

            return stringBuilder.ToString();
        }

        private void _cursorLayer_LayerChangedEvent(ILayer layer)
        {
            base.Display.View.RenderDisplay();
        }

        /// <summary>
        /// Shows the distance from the gps pos to the cursor pos in the status strip when cursor changes.
        /// </summary>
        /// <param name="sender"></param>
        private void _cursorLayerRenderer_CursorPositionChanged(object sender, double lat, double lon)
        {
            // Without a GPS fix there is nothing to put in the status strip.
            if (LastGPSPosition == null) return;

            var lProvider = (Display as ICanRenderLayers).RendererProvider;

            try
            {
                var dist = 0.0;
                // The renderer collection is locked only while the distance is computed.
                using (ILockedLayerRendererCollection renderers = _mediator.LayerRendererManager.Get(lProvider))
                {
                    var gpsPosition = renderers.Renderers.OfType<CursorLayerRenderer>().FirstOrDefault();

                    // Distance from the reported cursor position to the CursorLayerRenderer's
                    // current position. If no such renderer exists, the null access is caught
                    // below.
                    dist = Calculations.GetDistance(lat, lon, gpsPosition.CurrentLat, gpsPosition.CurrentLon);
                }
                
                // The distance is formatted with the current culture.
                base.Display.UpdateStatusStrip(LastGPSPosition.lattitude, LastGPSPosition.longtitude, LastGPSPosition.altitude, LastGPSPosition.stamp, LastGPSPosition.index, dist.ToString(), LastGPSPosition.roll, LastGPSPosition.pitch, LastGPSPosition.heading, Errors);
            }
            catch (Exception ex)
            {
                // Failures are only written to the console, and the status strip keeps its
                // previous text.
                Console.WriteLine(ex);
            }
        }

        private void _mainform_DownloadTilesMenuItemClicked(object sender, EventArgs e)
        {
            // Tiles are stored beside the open recording, so nothing happens without one.
            if (string.IsNullOrEmpty(CurrentFile))
                return;

            ITileDownloader downloader;
            Envelope cutrect;
            try
            {
                // The extent is copied so that expanding it does not change the feature
                // collection's extent.
                cutrect = ((AbstractLayer)_currentTravelPath).FeatureCollection.Extent.Copy();
                // ExpandBy grows each side by the given amount: a 100-wide extent grows by 40 on
                // the left and right and ends 180 wide.
                cutrect.ExpandBy(cutrect.Width*.4, cutrect.Height*.4);
                downloader = _mainform.Map.GetTileDownloader(cutrect);
            }
            catch (NotImplementedException)
            {
                MessageBox.Show("Downloading tiles is not supported by the current map");
                return;
            }

            // Tiles are offered for download into the tile cache folder of the currently open
            // recording, which the map reads from then on.
            var path = Path.Combine(Path.GetDirectoryName(CurrentFile), "Tiles");

            var tilesDialog = new DownloadTilesDialog(downloader, path);
            tilesDialog.ShowDialog();
            // The folder is added to the cache after the dialog closes, whatever the dialog's
            // result.
            Map.AddPathToCache(path);
        }

        private void _mainform_OpenSessionClicked(object sender, EventArgs e)
        {
            // The layer manager is shown and hidden again at once, so that it exists, still
            // hidden, before the session is opened.
            if (Mediator.LayerManagerControl == null)
            {
                VisualizersManager.ShowHideVisualizer(typeof(LayerManagerControl), "Telviren.MoviePlayer.LayerManager", true);
                VisualizersManager.ShowHideVisualizer(typeof(LayerManagerControl), "Telviren.MoviePlayer.LayerManager", false);
            }

            _sessionController.OpenSession();
        }

        private void _mainform_SaveSessionAsClicked(object sender, EventArgs e)
        {
            _sessionController.SaveSessionAs();
        }

        private void _mainform_SaveSessionClicked(object sender, EventArgs e)
        {
            _sessionController.SaveSession();
        }

        private void _sessionController_ReadyChanged(object sender, EventArgs e)
        {
            _mainform.ToggleSessionControls(_sessionController.Ready);
        }

        private void a_FeatureCancelEvent(IEditLayer layer, EditFeature feature)
        {
            var renderer =
                _glFeatureLayerRenderers.FirstOrDefault(fr => fr.Layer == layer);
            // Cancelling an edit makes the layer's renderer interactive again.
            if (renderer != null) renderer.Interactive = true;
        }

        private void annotation_FeatureNewEvent(IEditLayer layer, EditFeature feature)
        {
            var renderer =
                _glFeatureLayerRenderers.FirstOrDefault(fr => fr.Layer == layer);
            // While a new feature is being drawn, the first renderer of that layer stops being
            // interactive.
            if (renderer != null) renderer.Interactive = false;
        }

        private void annotation_FeatureSaveEvent(IEditLayer layer, EditFeature feature)
        {
            var renderer =
                _glFeatureLayerRenderers.FirstOrDefault(fr => fr.Layer == layer);
            // Saving an edit makes the layer's renderer interactive again.
            if (renderer != null) renderer.Interactive = true;
        }

        private void ApplyYawPitchRollCorrection(SerializebleGPSInfo localGPSInfo)
        {
            // Yaw uses only the IMU offset, while pitch and roll add the offset to the GPS values;
            // without IMU settings the offsets are 0. Example: GPS pitch 2 with IMU pitch 0.5
            // gives 2.5.
            _display.View3D.CorrectYawPitchRoll(IMUSettings != null ? (double) IMUSettings.Yaw : 0,
                localGPSInfo.pitch + (IMUSettings != null ? (double) IMUSettings.Pitch : 0), 
                localGPSInfo.roll + (IMUSettings != null ? (double) IMUSettings.Roll : 0));
        }

        private void ConfigureAxisLayerRenderer()
        {
        }

        /// <summary>
        /// Converts the mesh of a camera window to renderable quads. 
        /// </summary>
        /// <param name="mesh">Mesh of a camerawindow.</param>
        /// <returns>Quaddrilaterals that are used by the GLRenderer to render the images in place.</returns>
        private List<Quad> ConvertCameraWindowMesh(List<Vertex> mesh)
        {
            var quads = new List<Quad>();

            // Each run of four vertices forms one quad: 8 vertices give quads from 0–3 and 4–7.
            // The count must be a multiple of four, or ConvertQuad indexes past the end and
            // throws.
            for (var i = 0; i < mesh.Count; i = i + 4)
            {
                quads.Add(ConvertQuad(mesh, i));
            }

            return quads;
        }

        private Quad ConvertQuad(List<Vertex> mesh, int index)
        {
            var quad = new Quad();

            for (var i = 0; i < 4; i++)
            {
                quad.Vertices.Add(mesh[index + i]);
            }

            return quad;
        }

        private void CreateAndSetQuads(CameraServerConfiguration configuration)
        {
            foreach (CameraServer cameraServer in configuration.CameraServers)
            {
                foreach (Core.Models.Types.CameraWindow cw in cameraServer.CameraWindowConfiguration.CameraWindows)
                {
                    var mesh = ConvertCameraWindowMesh(cw.Mesh);
                    // Quads are set per camera stream index, one call per camera window.
                    _display.SetQuadsForCamId(cw.StreamIndex, mesh);
                }
            }
        }

        private void CreateCursorLayerRenderer()
        {
            _cursorLayer = new CursorLayer();
            // The renderer is bound to the current PositionProvider; only the layer is registered
            // with LayerManager.
            _cursorRenderer = new CursorRenderer(_cursorLayer, PositionProvider);
            LayerManager.Add(_cursorLayer);
        }

        private void CreateExternalRender(Core.Models.Types.CameraWindow cw, Size size)
        {
            // The lock guards the dictionary against DisplayExternalWindow and the closing
            // handler. An existing entry for the same window is replaced.
            lock (_externalRenderWindows)
            {
                _externalRenderWindows[cw] = new ExternalRenderWindow();
                _externalRenderWindows[cw].ClientSize = size;
                _externalRenderWindows[cw].CameraWindow = cw;
                _externalRenderWindows[cw].Show(_mainform);
                // The closing handler removes the window again from the dictionary.
                _externalRenderWindows[cw].FormClosing += ExternalRenderWindowsFormClosing;
            }
        }

        private void Debug()
        {
        }

        /// <summary>
        /// Taking care of receiving a new view mode event from the display
        /// </summary>
        /// <param name="mode"></param>
        private void display_ViewModeChangedEvent(string mode)
        {
            // Cameras are acknowledged before the switch, and again after it when paused.
            AckAllCamerasInConfiguration();

            if (mode.Equals(RenderMode.MULTI_CAM.ToString()))
            {
                _mainform.AddView(RenderMode.MULTI_CAM.ToString(), ThumbnailDisplay, DockAlignment.Left);
                // A setup opened while the thumbnails were not docked found them without a GL context.
                if (_cameraServerConfiguration != null)
                    ThumbnailDisplay.ReRender(_cameraServerConfiguration);
                // MultiViewActive tracks whether the thumbnail view is docked.
                MultiViewActive = true;
            }
            else
            {
                _mainform.HideView(RenderMode.MULTI_CAM.ToString());
                MultiViewActive = false;
            }

            DisplayAsObneNexDisplay.ChangeActiveDisplay(mode);

            // When paused, no new frame arrives by itself, so the current frame is requested after
            // a 100 ms pause on this thread.
            if (IsNotPlaying) //if is not playing
            {
                AckAllCamerasInConfiguration();
                Thread.Sleep(100);
                GetCurrentFrame();
            }
        }

        private void display_VisbleCamIDsChangedEvent(List<int> camIDs)
        {
            // The storage client is told which camera IDs are now visible.
            _storageClient.AcknowledgeCameraImage(camIDs);
        }

        private void display_ZoomInEvent()
        {
            if(log.IsDebugEnabled) log.Debug("display_ZoomInEvent");
            var zoom = _display.View as ICanZoom;
            // Views without zoom support ignore the request.
            if (zoom != null)
            {
                zoom.ZoomIn();
            }
        }

        private void display_ZoomOutEvent()
        {
            var zoom = _display.View as ICanZoom;
            if (zoom != null)
            {
                zoom.ZoomOut();
            }
        }

        private void DisplayExternalWindow(List<Pair<int, LordeTec>> data)
        {
            // All camera windows of all servers are flattened so that each frame element can be
            // matched by stream index; the first match wins.
            var tmp = CameraServerConfig.CameraServers.SelectMany(cs => cs.CameraWindowConfiguration.CameraWindows).ToList();

            foreach (Pair<int, LordeTec> element in data)
            {
                Core.Models.Types.CameraWindow cw = tmp.Find(d => d.StreamIndex == element.first);

                //create the renderwindow
                if (cw != null && cw.RenderOnExternalWindow)
                {
                    // This check runs outside the lock. Creation uses Invoke, which waits, so the
                    // window exists before its image is set below.
                    if (!_externalRenderWindows.ContainsKey(cw))
                    {

                        // The first image's size becomes the window's client size.
                        var size = new Size(element.second.Width, element.second.Height);

                        if (_mainform.InvokeRequired)
                        {
                            var del = new CreateExternalRenderWindow(CreateExternalRender);
                            _mainform.Invoke(del, new object[] { cw, size });
                        }
                        else
                            CreateExternalRender(cw, size);
                    }

                    lock (_externalRenderWindows)
                    {
                        // The key is checked again under the lock because the window may have
                        // closed in the meantime.
                        if (_externalRenderWindows.ContainsKey(cw))
                            _externalRenderWindows[cw].SetImage(element.second);
                    }
                }
            }
        }

        private void ExternalRenderWindowsFormClosing(object sender, FormClosingEventArgs e)
        {
            var window = sender as ExternalRenderWindow;
            if (window != null)
                lock (_externalRenderWindows)
                {
                    // Clearing RenderOnExternalWindow stops DisplayExternalWindow from opening the
                    // window again on the next frame.
                    window.CameraWindow.RenderOnExternalWindow = false;
                    _externalRenderWindows.Remove(window.CameraWindow);
                }
        }
        
        private void FieldOfViewChangedEvent()
        {
            // The map marker is updated only while paused, for views with a field of view, after a
            // GPS fix is known.
            if (!IsNotPlaying)
            {
                return;
            }
            var fovChange = _display.View as IHaveFieldOfView;

            if (fovChange == null)
            {
                return;
            }

            if (LastGPSPosition == null)
            {
                return;
            }

            // The point is built as (longitude, latitude), i.e. x then y.
            _map.ShowFovMarker(new NetTopologySuite.Geometries.Point(LastGPSPosition.longtitude, LastGPSPosition.lattitude),
                LastGPSPosition.heading, GetAzimuth(_display.View), fovChange.GetFieldOfView());

            if (_model3DLayerRenderer != null)
            {
                // The 3D model gets the same field of view as the view.
                _model3DLayerRenderer.CurrentFovY = fovChange.GetFieldOfView();
            }
        }

        private string GenerateSnapShotFilename()
        {
            string result;
            if (LastGPSPosition != null)
            {
                // Invariant culture keeps '.' as the decimal separator, e.g.
                // "Snapshot-52.1_4.3-<stamp>.bmp"; characters from the stamp's text that are
                // invalid in a file name are replaced below.
                result = string.Format(CultureInfo.InvariantCulture, "Snapshot-{0}_{1}-{2}.bmp", LastGPSPosition.lattitude,
                    LastGPSPosition.longtitude, LastGPSPosition.stamp);
                         
            }
            else
            {
                result = string.Format(CultureInfo.InvariantCulture, "Snapshot-{0}.bmp",
                    DateTime.Now.ToString("yyyyMMdd-HHmmss", CultureInfo.InvariantCulture));
            }

            // Invalid characters are replaced first, then spaces also become '_'.
            return StripInvalidCharsFromFilename(result).Replace(' ', '_');
        }

        private double GetAzimuth(IView iView)
        {
            var azimuth = 0d;
            IHaveViewDirection viewDirection;

            var srm = iView as ISupportRenderModes;
            // In multi-cam mode the thumbnail display's direction is the base, and the main view's
            // direction is added: 90 plus 10 gives 100. In other modes only the view's direction
            // counts, and 0 if it has none.
            if (srm != null && srm.GetCurrentRenderMode() == RenderMode.MULTI_CAM)
            {
                viewDirection = ThumbnailDisplay;
                if (viewDirection != null)
                {
                    azimuth = viewDirection.GetViewDirection();
                }
            }

            viewDirection = _display.View as IHaveViewDirection;

            if (viewDirection != null)
            {
                azimuth += viewDirection.GetViewDirection();
            }

            return azimuth;
        }

        private SerializebleImageArray GetLastCompleteFrameOfRawLordeTecs()
        {
            // An empty array is returned when the operator is not in the workflow.
            var array = new SerializebleImageArray(0, 0, new SerializebleImage[0]);
            var @operator= WorkFlowModifier.GetOperatorBy<IHasPacket>(ImageDataWorkflow, "LastCompleteFrameOfRawLordeTecs");
            if (@operator != null)
            {
                // The array is taken out of the packet before the packet is released.
                array = (((@operator as IHasPacket).Packet().Data()) as Pair<int, SerializebleImageArray>).second;
                (@operator as IHasPacket).Packet().Release();
            }
            
            return array;
        }

        private void GotoSelectedFeature(ISelectedFeature f)
        {
            // Null selections or selections without a feature are ignored.
            if (f != null && f.Feature != null)
            {
                _mediator.GotoFeature(f.Feature);
            }
        }

		/// <summary>
        /// Processes the ConfigurationReceived event, builds the cameraserverconfiguration dependant stuff.
        /// </summary>
        /// <param name="config"></param>
        private void HandleCameraServerConfigurationEvent(CameraServerConfiguration config)
        {
            // While live, a different configuration object equal by MyEquals to the current one is
            // skipped, so identical repeats do not rebuild everything. The same instance passes
            // and is processed again.
            if (_cameraServerConfiguration != config && _cameraServerConfiguration != null &&
                _cameraServerConfiguration.MyEquals(config) && _live)
            {
                return;
            }

            // Null or empty configurations are ignored, and the previous one stays in effect.
            if (config == null || config.CameraServers == null || config.CameraServers.Count == 0)
            {
                return;
            }

            _cameraServerConfiguration = config;

            // Subscribers are notified after the field is set, so they see the new configuration.
            if (CameraServerConfigurationChanged != null)
                CameraServerConfigurationChanged(this, EventArgs.Empty);

            _cachedCameraServerConfiguration.Reset(_cameraServerConfiguration);
            (_display.View as ISupportCameraServerConfiguration).SetCameraServerConfiguration(_cameraServerConfiguration);
            ThumbnailDisplay.ReRender(_cameraServerConfiguration);

            // Windows are set up before their quads are built and the model is loaded. The current
            // frame is loaded last so that it uses everything built here.
            SetUpCameraWindows();

            CreateAndSetQuads(_cameraServerConfiguration);
            LoadModel();

            GotoFrame(_mediator.CurrentFrameNr);
        }
    }
}
