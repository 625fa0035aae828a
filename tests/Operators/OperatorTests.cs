/*
 * Runs workflows built from shipped XML configurations or from small inline operator graphs: it
 * inserts packets, then checks what operators hold as results, what views, maps and callbacks
 * receive, and which files appear on disk. Most tests use the threadless factory and assert
 * straight after Insert. The GPS test starts a simple workflow and waits on the map's event
 * instead. ImageWorkflow builds the shared base graph with a storage client; later tests merge
 * add-on configurations onto it, set merged operators by id, and remove the configurations again.
 * Data supplies folders, configurations, images and frames, while View, Map and User collect the
 * calls made on them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Core.Layers.Types;
using Core.Models;
using Core.Models.Types;
using Core.Storage;
using Core.Storage.Reader;
using Core.Utils.Types;
using ObneNex.Interfaces;
using ProtoBuf;
using Telviren.SDK.Data.FileFormat;
using Message = Telviren.SDK.Data.FileFormat.Message;
using Telviren.SDK.Decoding.Interfaces.Media;
using WorkFlow.DataStructures;
using WorkFlow.Interfaces;
using WorkFlow.Operators.Interfaces;
using WorkFlow.Utils.WorkFlowModifier;
using WorkFlow.WorkFlows;
using Xunit;

namespace Tests.Operators
{
    /// <summary>
    /// Each test builds its own workflow and its own temporary folders, so no workflow instance is
    /// shared between tests.
    /// </summary>
    public class OperatorTests
    {
        /// <summary>
        /// The image workflow as the controller sets it up, with a storage client that has no
        /// recording open.
        /// </summary>
        static IWorkFlow ImageWorkflow(Services services)
        {
            // The callers assert right after Insert, relying on this threadless workflow having
            // handled the packet before Insert returns.
            var wf = new ThreadlessWorkFlowFactory(services).CreateWorkFlow(Data.Config("ObneNex.xml"));
            // The reader client built here never opens a recording; the first test swaps in an
            // opened client through the same SetOperatorBy call.
            wf.SetOperatorBy<IStorageClientOperator, IStorageClient>(new ProtobufStorageReaderClient(new ProtobufStorageReader(), services.GetService<ILadybugContextProvider>(), null));
            return wf;
        }

        static Services WithLadybug(Tests.Storage.TestLadybugContextProvider ladybug)
        {
            // Each workflow gets its own service set holding just the test's Ladybug context
            // provider, which ImageWorkflow passes on to its reader client.
            var services = new Services();
            services.Register<ILadybugContextProvider>(ladybug);
            return services;
        }

        /// <summary>
        /// One camera window looking straight ahead with a 90 x 60 degree field of view.
        /// </summary>
        static CameraServerConfiguration OneCamera(int streamIndex)
        {
            var window = CameraWindow.CreateSpherical(20, 20, 8, 8, 0, 0, 0, 90, 60, 0, 0, false, false, 0, 0, 0, 0);
            // StreamIndex links the window to the camera id of an inserted image: callers pass the
            // id they insert, for example OneCamera(1) with Data.Image(1, ...).
            window.StreamIndex = streamIndex;
            var windows = new CameraWindowConfiguration();
            windows.CameraWindows.Add(window);
            var configuration = new CameraServerConfiguration();
            // One server holding one window; the panorama test reaches it as CameraServers[0] and
            // then CameraWindows[0] to turn it.
            configuration.CameraServers.Add(new CameraServer { CameraWindowConfiguration = windows });
            return configuration;
        }

        [Fact]
        public void ImageWorkflowTakesRecordedFramesThroughDecoderAndAcknowledgerToTheView()
        {
            // The recording folder gets an empty camera configuration (setup.hsf), the cam2 data
            // file and an empty cam2.idx. OpenRecording is asserted true on that folder.
            var dir = Data.NewFolder();
            var t0 = new DateTime(2020, 5, 1, 12, 0, 0, DateTimeKind.Utc);
            CameraServerConfiguration.Save(new CameraServerConfiguration(), dir, "setup.hsf");
            using (var file = File.Create(Path.Combine(dir, "cam2.dat")))
            {
                foreach (var i in new[] { 0, 1, 2 })
                {
                    // Three messages one second apart, each carrying one MJPEG image whose red
                    // channel is 0, 40 and 80. The fixed 32-bit length prefix lets a reader split
                    // the stream back into messages.
                    Serializer.SerializeWithLengthPrefix(file, new Message
                    {
                        SourceId = "camera",
                        UtcTime = new UtcTimeCoordinate { Ticks = t0.AddSeconds(i).Ticks },
                        Position = new GeographicCoordinate { Latitude = 52 + 0.001 * i, Longitude = 6 },
                        Videos = new List<Video> { new Video { Data = Data.Jpeg(Color.FromArgb(40 * i, 0, 0)), VideoCodec = new VideoCodec { Codec = CodecID.MJPEG } } }
                    }, PrefixStyle.Fixed32);
                }
            }
            File.WriteAllBytes(Path.Combine(dir, "cam2.idx"), new byte[0]);

            using (var ladybug = new Tests.Storage.TestLadybugContextProvider())
            using (var ready = new System.Threading.ManualResetEventSlim())
            {
                var client = new ProtobufStorageReaderClient(new ProtobufStorageReader(), ladybug, null);
                // The handler is attached before OpenRecording, so a ready signal raised while
                // loading is not missed; the wait allows up to 20 seconds.
                client.StorageReadyEvent += ready.Set;
                Assert.True(client.OpenRecording(dir, false, true));
                Assert.True(ready.Wait(20000), "the recording was not loaded");

                var wf = ImageWorkflow(WithLadybug(ladybug));
                var view = new View();
                // This replaces the unopened client from ImageWorkflow with the opened one, so the
                // acknowledgements checked below come back to this client.
                wf.SetOperatorBy<IStorageClientOperator, IStorageClient>(client);
                // The same View serves as both the workflow view and the void callback, so Results
                // and Callbacks are recorded side by side.
                wf.SetOperatorBy<IHasWorkFlowView, IWorkFlowView>(view);
                wf.SetOperatorBy<IHasVoidCallback, IVoidCallback>(view);

                // As the controller does: the images of a frame go into the workflow as one array.
                var frames = new BlockingCollection<int>();
                // NewFrameEvent hands each frame to this handler; the BlockingCollection carries
                // the image counts over to the loop below.
                client.NewFrameEvent += frame =>
                {
                    var images = frame.OfType<SerializebleImage>().ToArray();
                    if (images.Length > 0)
                        wf.Insert(Data.Frame(images));
                    // The count is added even for an empty frame. That way the loop gets an answer
                    // for every frame and fails on the count instead of waiting out its timeout.
                    frames.Add(images.Length);
                };

                for (int i = 0; i < 3; i++)
                {
                    // Frames 0, 1 and 2 are requested in turn, and each must raise one event
                    // holding exactly one image within 10 seconds.
                    client.GotoFrame(GotoFrameModes.IndexedFrame, i);
                    int count;
                    Assert.True(frames.TryTake(out count, 10000), "no frame " + i);
                    Assert.Equal(1, count);
                    // The reader took the camera's acknowledgement when it sent the image; the
                    // workflow gave it back once the frame was handled.
                    Assert.True(client.GetCamsListToRetrieve()[2]);
                }

                // Each frame's decoded images, then the acknowledger's word that it was handled.
                Assert.Equal(Enumerable.Repeat(new[] { "List<Pair<int, LordeTec>>", "NULL" }, 3).SelectMany(r => r), view.Results);
                // Three frames give six Results entries, in pairs of type name then NULL, and
                // three UNLOCK callbacks.
                Assert.Equal(new[] { "Acknowledger UNLOCK", "Acknowledger UNLOCK", "Acknowledger UNLOCK" }, view.Callbacks);

                // The decoder turned the last frame into one image of its camera.
                var decoded = (List<Pair<int, LordeTec>>)WorkFlowModifier.GetOperatorBy<IBaseOperator>(wf, "Decode").Result().Data();
                // Decode's Result still holds the last frame's output after the loop. Its first is
                // camera 2, as in cam2.dat, and the expected width of 64 is that of Data.Jpeg's
                // images.
                Assert.Equal(2, decoded.Single().first);
                Assert.Equal(64, decoded.Single().second.Width);

                // The last complete frame is kept for the program, which releases what it reads.
                var last = (IHasPacket)WorkFlowModifier.GetOperatorBy<IHasPacket>(wf, "LastCompleteFrameOfRawLordeTecs");
                // The packet comes from the operator's IHasPacket side. Its data pairs a camera id
                // with the raw image array, and here the only image's cam is 2.
                var kept = last.Packet();
                Assert.Equal(2, ((Pair<int, SerializebleImageArray>)kept.Data()).second.images.Single().cam);
                // The kept packet is released only after its data has been read above.
                kept.Release();
                client.Close();
            }
        }

        [Fact]
        public void ImageWorkflowDropsPacketsItCannotUseWithoutCallingTheView()
        {
            using (var ladybug = new Tests.Storage.TestLadybugContextProvider())
            {
                var wf = ImageWorkflow(WithLadybug(ladybug));
                var view = new View();
                wf.SetOperatorBy<IHasWorkFlowView, IWorkFlowView>(view);
                wf.SetOperatorBy<IHasVoidCallback, IVoidCallback>(view);

                // A plain string, then a pair with camera -1 and no image array: neither is a
                // usable frame, and both are expected to vanish before the view or acknowledger is
                // called.
                wf.Insert(new Packet("not a frame", Packet.DISPOSE_TYPE.DISPOSABLE, "string"));
                wf.Insert(new Packet(new Pair<int, SerializebleImageArray>(-1, null), Packet.DISPOSE_TYPE.DISPOSABLE, "SerializebleImageArray2CamIdLordeTecArray"));

                Assert.Empty(view.Results);
                Assert.Empty(view.Callbacks);
                // No packet reached a decode, so Decode's Result carries no data.
                Assert.Null(WorkFlowModifier.GetOperatorBy<IBaseOperator>(wf, "Decode").Result().Data());
            }
        }

        [Fact]
        public void GpsWorkflowShowsEveryPositionOnTheMap()
        {
            // Unlike the threadless workflows, this one is started and runs on its own, so results
            // are awaited through the map's Shown event.
            IWorkFlow wf = new SimpleWorkFlowFactory(new Services()).CreateWorkFlow(Data.Config("GPSWorkFlow.xml"));
            var map = new Map();
            wf.SetOperatorBy<IHasMap, IMap>(map);
            wf.Start();
            try
            {
                // As the controller turns a GPS fix into a map location.
                var gps = new SerializebleGPSInfo { longtitude = 6.5, lattitude = 52.25, heading = 90 };
                // The expected marker holds the longitude, latitude, heading and the last two
                // constructor arguments, 10 and 1; the third argument, 0, is not among them.
                wf.Insert(new Packet(new MapLocation(gps.longtitude, gps.lattitude, 0, gps.heading, 10, 1), Packet.DISPOSE_TYPE.DISPOSABLE, "MapLocation"));

                Assert.True(map.Shown.Wait(10000), "no marker shown");
                Assert.Equal(new[] { 6.5, 52.25, 90, 10, 1 }, map.Markers.Single());

                // A GPS packet itself moves no marker.
                map.Shown.Reset();
                // Shown was reset, so only a new marker could set it again; the 500 ms wait bounds
                // this negative check.
                wf.Insert(new Packet(gps, Packet.DISPOSE_TYPE.DISPOSABLE, "SerializebleGPSInfo"));
                Assert.False(map.Shown.Wait(500));
            }
            finally
            {
                // Stopped in finally, so the started workflow is stopped even when an assertion
                // fails.
                wf.Stop();
            }
        }

        [Fact]
        public void SnapshotWorkflowIsMergedWritesPanoramaAndAnnotationAndIsRemoved()
        {
            var recording = Data.NewFolder();
            var target = Data.NewFolder();
            File.WriteAllText(Path.Combine(recording, "Index.hrs"), "");
            // The annotation layer is opened on an empty Index.hrs. Features that the snapshot
            // operators add appear in its FeatureCollection, and their files appear under its
            // Path.
            var layer = new AnnotationLayer(new FileInfo(Path.Combine(recording, "Index.hrs")), null);
            var config = Data.Config("EquiRectangularSnapShot.xml");

            using (var ladybug = new Tests.Storage.TestLadybugContextProvider())
            {
                var wf = ImageWorkflow(WithLadybug(ladybug));
                var gps = new SerializebleGPSInfo { longtitude = 6.5, lattitude = 52.25, stamp = new DateTime(2020, 5, 1) };
                // The GPS fix is stored in the workflow configuration before the merge.
                // GetConfiguration later hands that configuration to ERSNAPSHOT_GPS, which is
                // where the feature's 6.5, 52.25 come from.
                wf.SetConfig("SerializebleGPSInfo", gps);

                // The controller's order: merge, then configure the merged operators by name.
                wf.MergeWorkFlow(config);
                // Every SetOperatorBy below names an id from the merged configuration and is
                // asserted true, so the merge has to come first.
                Assert.True(wf.HasConfiguration(config));
                Assert.True(wf.SetOperatorBy<IHasCameraServerConfiguration, CameraServerConfiguration>(OneCamera(1), "ERSNAPSHOT_Convert2equirectangular"));
                // 360 by 180 gives one pixel per degree. Straight ahead lands at (180, 90), and
                // column 5 is about 175 degrees away, outside the camera's 90 degree field of
                // view.
                Assert.True(wf.SetOperatorBy<IHasDictionary, IDictionary<string, string>>(new Dictionary<string, string> { { "width", "360" }, { "height", "180" } }, "ERSNAPSHOT_Convert2equirectangular"));
                Assert.True(wf.SetOperatorBy<IHasDictionary, IDictionary<string, object>>(wf.GetConfiguration(), "ERSNAPSHOT_GPS"));
                Assert.True(wf.SetOperatorBy<IHasAnnotationLayer, AnnotationLayer>(layer, "ERSNAPSHOT_WriteAnnotations"));
                Assert.True(wf.SetOperatorBy<IHasDictionary, IDictionary<string, string>>(new Dictionary<string, string> { { "icon", "panoramic" }, { "filename", "panorama.jpg" } }, "ERSNAPSHOT_WriteAnnotations"));
                // Only the key useimagenameonly is set, with an empty value; the file is expected
                // as exactly snap.bmp in the target folder.
                Assert.True(wf.SetOperatorBy<IHasDictionary, IDictionary<string, string>>(new Dictionary<string, string> { { "imagename", "snap.bmp" }, { "useimagenameonly", "" }, { "targetpath", target } }, "ERSNAPSHOT_SAVE"));

                // The gate is closed until a snapshot is asked for.
                wf.Insert(Data.Frame(Data.Image(1, Color.Red)));
                // This frame passed a closed gate, so no file may exist yet.
                Assert.False(File.Exists(Path.Combine(target, "snap.bmp")));

                // After the gate is set to singleShot, the next frame inserted is expected to
                // produce the snapshot.
                Assert.True(wf.SetOperatorBy<IHasDictionary, IDictionary<string, string>>(new Dictionary<string, string> { { "state", "singleShot" } }, "ERSNAPSHOT_GateState"));
                wf.Insert(Data.Frame(Data.Image(1, Color.Red)));

                using (var panorama = new Bitmap(Path.Combine(target, "snap.bmp")))
                {
                    Assert.Equal(new Size(360, 180), panorama.Size);
                    // Straight ahead is the camera's red image; behind the camera nothing is drawn.
                    var ahead = panorama.GetPixel(180, 90);
                    // The red is checked by ranges rather than as an exact colour, because it
                    // comes out of the panorama projection.
                    Assert.True(ahead.R > 200 && ahead.G < 60 && ahead.B < 60, ahead.ToString());
                    Assert.Equal(Color.FromArgb(255, 0, 0, 0), panorama.GetPixel(5, 90));
                }
                var feature = layer.FeatureCollection.Features.Single();
                // The feature's X is the longitude and Y the latitude of the GPS fix set before
                // the merge.
                Assert.Equal(new[] { 6.5, 52.25 }, new[] { feature.Geometry.Coordinate.X, feature.Geometry.Coordinate.Y });
                Assert.Equal("panoramic", feature.Attributes["icon"]);
                // The panorama's file is searched recursively under the layer's Path, since only
                // its name is fixed.
                Assert.Single(Directory.GetFiles(layer.Path, "panorama.jpg", SearchOption.AllDirectories));

                // Removed again: the frames no longer reach the snapshot operators.
                wf.RemoveWorkFlow(config);
                // After removal the configuration is no longer reported as merged, and its save
                // operator can no longer be found by id.
                Assert.False(wf.HasConfiguration(config));
                Assert.Null(WorkFlowModifier.GetOperatorBy<IBaseOperator>(wf, "ERSNAPSHOT_SAVE"));
                // The earlier snapshot is deleted, so a write by any leftover operator would show
                // as a new file.
                File.Delete(Path.Combine(target, "snap.bmp"));
                wf.Insert(Data.Frame(Data.Image(1, Color.Red)));
                Assert.False(File.Exists(Path.Combine(target, "snap.bmp")));
                // The feature count stays at one: the removed operators added nothing for the last
                // frame.
                Assert.Single(layer.FeatureCollection.Features);
            }
        }

        [Fact]
        public void PanoramaNeedsTheCameraConfigurationAndWrapsAcrossTheBackSeam()
        {
            using (var ladybug = new Tests.Storage.TestLadybugContextProvider())
            {
                var wf = ImageWorkflow(WithLadybug(ladybug));
                var target = Data.NewFolder();
                // Only width, height and the save settings are configured at first; the camera
                // layout is set later.
                wf.MergeWorkFlow(Data.Config("StreamEquiRectangular.xml"));
                wf.SetOperatorBy<IHasDictionary, IDictionary<string, string>>(new Dictionary<string, string> { { "width", "360" }, { "height", "180" } }, "Convert2equirectangular");
                wf.SetOperatorBy<IHasDictionary, IDictionary<string, string>>(new Dictionary<string, string> { { "targetpath", target }, { "imagename", "pano.png" }, { "useimagenameonly", "" } }, "STREAM_SaveLordeTec2Disk");

                // Without the camera layout no panorama is made.
                wf.Insert(Data.Frame(Data.Image(3, Color.Blue)));
                // The frame went through with no camera configuration, so no pano.png was written.
                Assert.False(File.Exists(Path.Combine(target, "pano.png")));

                // A camera looking backwards is split over both edges of the panorama.
                var configuration = OneCamera(3);
                var window = configuration.CameraServers[0].CameraWindowConfiguration.CameraWindows[0];
                // With yaw 180 the window spans 135 to 225 degrees from straight ahead. At one
                // pixel per degree that is columns 0 to 45 and 315 to 360, which is why columns 2
                // and 357 are checked.
                window.MeshYaw = 180;
                // ResetMesh follows the yaw change, before the configuration is handed to the
                // operator.
                window.ResetMesh(0);
                wf.SetOperatorBy<IHasCameraServerConfiguration, CameraServerConfiguration>(configuration, "Convert2equirectangular");
                // Camera 4 has no window in this configuration; the centre column is expected to
                // stay black, so its red image is not drawn there.
                wf.Insert(Data.Frame(Data.Image(3, Color.Blue), Data.Image(4, Color.Red)));

                using (var panorama = new Bitmap(Path.Combine(target, "pano.png")))
                {
                    Assert.True(panorama.GetPixel(2, 90).B > 200);
                    Assert.True(panorama.GetPixel(357, 90).B > 200);
                    // Column 180, straight ahead, is outside the turned window and holds opaque
                    // black.
                    Assert.Equal(Color.FromArgb(255, 0, 0, 0), panorama.GetPixel(180, 90));
                }
            }
        }

        [Fact]
        public void VideoExportAsksForItsFileAndWritesTheFrames()
        {
            // The video path lies in a fresh folder; User is built with it and counts the dialogs
            // shown.
            var video = Path.Combine(Data.NewFolder(), "export.avi");
            using (var ladybug = new Tests.Storage.TestLadybugContextProvider())
            using (var user = new User(video))
            {
                var wf = ImageWorkflow(WithLadybug(ladybug));
                var config = Data.Config("VideoExport.xml");

                // Merging builds the exporter, which asks where to write the video.
                wf.MergeWorkFlow(config);
                // Exactly one dialog is shown during the merge itself, before any frame arrives.
                Assert.Equal(1, user.Dialogs.Count);
                wf.SetOperatorBy<IHasCameraServerConfiguration, CameraServerConfiguration>(OneCamera(1), "VIDEOEXPORT_Convert2equirectangular");
                // The panorama size for the export is set to 64 by 32.
                wf.SetOperatorBy<IHasDictionary, IDictionary<string, string>>(new Dictionary<string, string> { { "width", "64" }, { "height", "32" } }, "VIDEOEXPORT_Convert2equirectangular");

                // The panorama of each frame reaches the exporter, which appends it to the video.
                wf.Insert(Data.Frame(Data.Image(1, Color.Green)));
                wf.Insert(Data.Frame(Data.Image(1, Color.Red)));
                var export = WorkFlowModifier.GetOperatorBy<IBaseOperator>(wf, "VIDEOEXPORT_VideoExport");
                // The exporter's Result is true after the second frame is written.
                Assert.True((bool)export.Result().Data());
                // Writing frames showed no further dialog.
                Assert.Equal(1, user.Dialogs.Count);

                wf.RemoveWorkFlow(config);
                // The exporter is disposed after its removal and before the file is read, so the
                // file below is read only after the using block ends.
                Assert.Null(WorkFlowModifier.GetOperatorBy<IBaseOperator>(wf, "VIDEOEXPORT_VideoExport"));
                ((IDisposable)export).Dispose();
            }
            var bytes = File.ReadAllBytes(video);
            // RIFF is at offset 0 and the form type AVI at 8, with the size field between them
            // skipped. In the usual layout the frame count below sits at 48: the 12-byte RIFF
            // header, plus 20 bytes of LIST, size, hdrl, avih and its size, plus 16 bytes into the
            // main header to its fifth field.
            Assert.Equal("RIFFAVI ", System.Text.Encoding.ASCII.GetString(bytes, 0, 4) + System.Text.Encoding.ASCII.GetString(bytes, 8, 4));
            // The AVI main header counts the frames written.
            Assert.Equal(2, BitConverter.ToInt32(bytes, 48));
        }

        [Fact]
        public void FaceDetectionFindsTheFaceInAFrameWithTheCascadeOfOpencvData()
        {
            // A Bgr frame of camera 3 with a drawn face centred at (160, 120): a light oval with
            // dark brows, eyes and mouth.
            var frame = new LordeTec { Width = 320, Height = 240, Stride = 960, Format = LordeTecFormat.Bgr, BytesPerChannel = 1 };
            // The stride is 960 = 320 pixels × 3 bytes, matching Bgr with one byte per channel,
            // the same layout as the Emgu byte image built from this bitmap.
            using (var bitmap = new Bitmap(320, 240))
            {
                using (var g = Graphics.FromImage(bitmap))
                using (var brow = new Pen(Color.Black, 7))
                {
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    g.Clear(Color.DimGray);
                    // The oval spans x 100 to 220 and y 40 to 200, centred on (160, 120). Its
                    // width of 120 lies inside the 100 to 200 range the assertion allows.
                    g.FillEllipse(Brushes.LightGray, 100, 40, 120, 160);
                    g.DrawLine(brow, 115, 85, 148, 83);
                    g.DrawLine(brow, 172, 83, 205, 85);
                    g.FillEllipse(Brushes.Black, 120, 96, 26, 12);
                    g.FillEllipse(Brushes.Black, 174, 96, 26, 12);
                    g.FillEllipse(Brushes.Black, 135, 155, 50, 12);
                }
                // Bytes takes the pixel buffer of an Emgu image converted from the drawn bitmap.
                frame.Data = new Emgu.CV.Image<Emgu.CV.Structure.Bgr, byte>(bitmap).Bytes;
            }
            // A two-node graph: Begin passes each inserted packet straight to FaceDetection.
            var wf = new ThreadlessWorkFlowFactory(new Services()).CreateWorkFlow(Data.Flow(
                new[,] { { "Begin", "WorkFlow.Operators.BasicStates.BeginState" }, { "Faces", "WorkFlow.Operators.MachineLearning.FaceDetection" } },
                new[,] { { "Begin", "Faces" } }));

            // The frame is paired with camera id 3 under the decoder's output type name, so the
            // faces come back keyed by 3.
            wf.Insert(new Packet(new List<Pair<int, LordeTec>> { new Pair<int, LordeTec>(3, frame) }, Packet.DISPOSE_TYPE.DISPOSABLE, "List<Pair<int, LordeTec>>"));

            // The operator loads the cascade beside its assembly, where the build copies
            // opencv-data's haarcascade_frontalface_alt2.xml.
            var faces = (Dictionary<int, List<Rectangle>>)WorkFlowModifier.GetOperatorBy<IBaseOperator>(wf, "Faces").Result().Data();
            // Single requires exactly one detection for camera 3.
            Rectangle face = faces[3].Single();
            Assert.True(face.Contains(160, 120) && face.Width > 100 && face.Width < 200, face.ToString());
        }

        [Fact]
        public void ShippedConfigurationsHoldTheOperatorsTheControllerConfiguresByName()
        {
            // Each entry holds a configuration file, an operator id and the type or interface
            // expected of that operator.
            var lookups = new[]
            {
                Tuple.Create("StreamEquiRectangular.xml", "Convert2equirectangular", typeof(IHasCameraServerConfiguration)),
                Tuple.Create("StreamEquiRectangular.xml", "STREAM_SaveLordeTec2Disk", typeof(IHasDictionary)),
                Tuple.Create("VirtualCameraAddon.xml", "VCAM_Convert2equirectangular", typeof(IHasDictionary)),
                Tuple.Create("ExternalWindow.xml", "ExternalWindow", typeof(IHasCameraServerConfiguration)),
                Tuple.Create("ChessBoardCalibration.xml", "ChessBoardCalibration", typeof(WorkFlow.Operators.Vision.ChessBoardCalibration)),
                Tuple.Create("FeatureExtraction.xml", "FeatureExtraction", typeof(WorkFlow.Operators.MachineLearning.FeatureExtraction)),
                Tuple.Create("FeatureExtraction.xml", "SaveFeatures", typeof(WorkFlow.Operators.DataHandling.FeatureStore)),
                Tuple.Create("FeatureExtraction.xml", "FeatureMatching", typeof(WorkFlow.Operators.Vision.FeatureMatching)),
            };
            using (var ladybug = new Tests.Storage.TestLadybugContextProvider())
            {
                var wf = ImageWorkflow(WithLadybug(ladybug));
                foreach (var lookup in lookups)
                {
                    var config = Data.Config(lookup.Item1);
                    // The configurations are merged one after another onto the same workflow, so
                    // earlier ones are still present when later ones are checked.
                    wf.MergeWorkFlow(config);
                    Assert.True(wf.HasConfiguration(config), lookup.Item1);
                    var found = wf.GetOperatorsByInterface<object>().Where(o => o.Id == lookup.Item2).ToList();
                    // Exactly one operator may carry the id, and it must be an instance of the
                    // listed type.
                    Assert.True(found.Count == 1 && lookup.Item3.IsInstanceOfType(found[0]), lookup.Item1 + ": " + lookup.Item2);
                }
                foreach (var lookup in lookups)
                {
                    // Each removal is given a freshly loaded configuration rather than the
                    // instance that was merged.
                    wf.RemoveWorkFlow(Data.Config(lookup.Item1));
                    Assert.Empty(wf.GetOperatorsByInterface<object>().Where(o => o.Id == lookup.Item2));
                }
                // The image workflow itself is left as it was.
                Assert.Equal(new[] { "Acknowledge", "Begin", "CameraIds", "Decode", "LastCompleteFrameOfRawLordeTecs", "View" },
                    wf.GetOperatorsByInterface<object>().Select(o => o.Id).OrderBy(id => id));
            }
        }

        [Fact]
        public void GuidPopKeepsFramesFiveMetresApartAndExportsThemAsShapefile()
        {
            var target = Data.NewFolder();
            var table = new FramesDataSet.LocationDataTable();
            // The typed table is used through its DataTable base so that rows can be filled column
            // by column.
            var rows = (System.Data.DataTable)table;
            var guids = new List<Guid>();
            // About 3 metres north each: the kept frames are the first and the third.
            for (int i = 0; i < 4; i++)
            {
                var row = rows.NewRow();
                foreach (System.Data.DataColumn c in rows.Columns)
                    row[c] = c.DataType == typeof(string) ? (object)"" : Activator.CreateInstance(c.DataType);
                row["GUID"] = Guid.NewGuid();
                // A step of 0.000027 degrees of latitude is about 3 metres, so the rows lie at 0,
                // 3, 6 and 9 metres. The first and third are 6 metres apart, while the second is
                // only 3 metres from the first.
                row["Lattitude"] = 52 + i * 0.000027;
                row["Longtitude"] = 6.0;
                row["Stamp"] = new DateTime(2020, 5, 1).AddSeconds(i);
                rows.Rows.Add(row);
                guids.Add((Guid)row["GUID"]);
            }
            // Pop feeds both End, whose result holds each popped Guid, and Log, which writes the
            // export files.
            var wf = new ThreadlessWorkFlowFactory(new Services()).CreateWorkFlow(Data.Flow(
                new[,] { { "Begin", "WorkFlow.Operators.BasicStates.BeginState" }, { "Pop", "WorkFlow.Operators.Queues.GuidPop" }, { "End", "WorkFlow.Operators.Basic.NOP" }, { "Log", "WorkFlow.Operators.IO.SaveGuidToLatLon" } },
                new[,] { { "Begin", "Pop" }, { "Pop", "End" }, { "Pop", "Log" } }));
            // TargetPath names the folder where export.shp and export.log appear.
            wf.SetOperatorBy<IHasDictionary, IDictionary<string, string>>(new Dictionary<string, string> { { "TargetPath", target } });
            wf.SetOperatorBy<IHasFramesDataSetLocationDataTable, FramesDataSet.LocationDataTable>(table);

            var popped = new List<Guid>();
            for (int i = 0; i < 2; i++)
            {
                // Each bool packet makes Pop emit one Guid, which End then holds as its Result.
                wf.Insert(new Packet(true, Packet.DISPOSE_TYPE.DISPOSABLE, "bool"));
                popped.Add((Guid)WorkFlowModifier.GetOperatorBy<IBaseOperator>(wf, "End").Result().Data());
            }
            Assert.Equal(new[] { guids[0], guids[2] }, popped);

            // The shapefile is read back with NetTopologySuite; its filename attribute is the Guid
            // followed by .jpg.
            var exported = NetTopologySuite.IO.Esri.Shapefile.ReadAllFeatures(Path.Combine(target, "export.shp"));
            Assert.Equal(new[] { guids[0] + ".jpg", guids[2] + ".jpg" }, exported.Select(f => (string)f.Attributes["filename"]));

            // The log lists each kept frame's latitude and longitude under its header.
            var logged = File.ReadAllLines(Path.Combine(target, "export.log")).Select(l => l.Split(' ')).ToList();
            // The first line is a header, with lat and lon in its first two columns.
            Assert.Equal(new[] { "lat", "lon" }, logged[0].Take(2));
            // Each later line has the longitude 6.0 in its second column, written as 6, and there
            // is one line per kept frame.
            Assert.Equal(new[] { "6", "6" }, logged.Skip(1).Select(l => l[1]));
        }

        [Fact]
        public void HorizontalFlipMirrorsTheImageLeftToRight()
        {
            var wf = new ThreadlessWorkFlowFactory(new Services()).CreateWorkFlow(Data.Flow(
                new[,] { { "Begin", "WorkFlow.Operators.BasicStates.BeginState" }, { "Flip", "WorkFlow.Operators.OpenCV.HorizontalFlip" }, { "End", "WorkFlow.Operators.Basic.NOP" } },
                new[,] { { "Begin", "Flip" }, { "Flip", "End" } }));
            // Blue everywhere but a red left column.
            var image = Data.LordeTec(4, 2, 255, 0, 0);
            for (int y = 0; y < 2; y++)
            {
                // Each row is 4 pixels of 3 bytes, so 12 bytes. Byte y*12 is the first pixel's
                // blue and y*12 + 2 its red, which makes that pixel 0, 0, 255: red in this
                // blue-first order.
                image.Data[y * 12] = 0;
                image.Data[y * 12 + 2] = 255;
            }

            wf.Insert(new Packet(image, Packet.DISPOSE_TYPE.DISPOSABLE, "LordeTec"));

            // Flip's Result holds the mirrored image, read after the threadless Insert has
            // returned.
            var flipped = (LordeTec)WorkFlowModifier.GetOperatorBy<IBaseOperator>(wf, "Flip").Result().Data();
            // The red column is now on the right, in both rows.
            Assert.Equal(new byte[] { 255, 0, 0, 255, 0, 0, 255, 0, 0, 0, 0, 255 }, flipped.Data.Take(12).ToArray());
            // The second row is checked to match the first, so both rows were mirrored.
            Assert.Equal(flipped.Data.Take(12), flipped.Data.Skip(12).Take(12));
        }

        [Fact]
        public void BitmapSaverWritesTheFirstBitmapAndSkipsPacketsWithoutOne()
        {
            var cwd = Environment.CurrentDirectory;
            // The current directory is process-wide, so it is pointed at a fresh folder here and
            // restored in finally even when an assertion fails.
            Environment.CurrentDirectory = Data.NewFolder();
            try
            {
                var wf = new ThreadlessWorkFlowFactory(new Services()).CreateWorkFlow(Data.Flow(
                    new[,] { { "Begin", "WorkFlow.Operators.BasicStates.BeginState" }, { "Save", "WorkFlow.Operators.IO.SaveBitmap2Disk" } },
                    new[,] { { "Begin", "Save" } }));

                // Not a bitmap: nothing is written and the next bitmap is still the first saved.
                wf.Insert(new Packet("no image", Packet.DISPOSE_TYPE.DISPOSABLE, "Bitmap"));
                // The string packet before this one was skipped without using up a number, so this
                // bitmap is the one saved as test_0.
                wf.Insert(new Packet(new Bitmap(8, 8), Packet.DISPOSE_TYPE.DISPOSABLE, "Bitmap"));
                // The third packet adds no file: the assertion allows exactly one.
                wf.Insert(new Packet(new Bitmap(8, 8), Packet.DISPOSE_TYPE.DISPOSABLE, "Bitmap"));

                // The operator's fixed Windows path is a file name in the working folder here.
                Assert.Equal(new[] { "c:\\data\\test_0.bmp" }, Directory.GetFiles(".").Select(Path.GetFileName).ToArray());
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
        }

        [Fact]
        public void LordeTecSaverNumbersItsImagesAndSkipsPacketsWithoutAnImage()
        {
            var target = Data.NewFolder();
            var wf = new ThreadlessWorkFlowFactory(new Services()).CreateWorkFlow(Data.Flow(
                new[,] { { "Begin", "WorkFlow.Operators.BasicStates.BeginState" }, { "Save", "WorkFlow.Operators.IO.SaveLordeTec2Disk" } },
                new[,] { { "Begin", "Save" } }));
            wf.SetOperatorBy<IHasDictionary, IDictionary<string, string>>(new Dictionary<string, string> { { "TargetPath", target }, { "ImageName", "img" } });

            wf.Insert(new Packet(Data.LordeTec(16, 8, 0, 255, 0), Packet.DISPOSE_TYPE.DISPOSABLE, "LordeTec"));
            // The null packet is skipped, and the numbering carries on at 1 for the next image.
            wf.Insert(new Packet(null, Packet.DISPOSE_TYPE.DISPOSABLE, "LordeTec"));
            wf.Insert(new Packet(Data.LordeTec(16, 8, 255, 0, 0), Packet.DISPOSE_TYPE.DISPOSABLE, "LordeTec"));

            // The operator joins folder and name with a Windows separator.
            var files = Directory.GetFiles(Path.GetDirectoryName(target)).Where(f => f.StartsWith(target + "\\")).OrderBy(f => f).ToArray();
            Assert.Equal(new[] { target + "\\img0.jpg", target + "\\img1.jpg" }, files);
            using (var first = new Bitmap(files[0]))
            using (var second = new Bitmap(files[1]))
            {
                // The first image's bytes are 0, 255, 0 and come out green; the second's 255, 0, 0
                // come out blue, matching the blue-first byte order.
                Assert.True(first.GetPixel(8, 4).G > 200 && first.GetPixel(8, 4).R < 60);
                Assert.True(second.GetPixel(8, 4).B > 200 && second.GetPixel(8, 4).G < 60);
            }
        }

        [Fact]
        public void AnnotationFromFileNameAndGpsAttachesTheFile()
        {
            var recording = Data.NewFolder();
            File.WriteAllText(Path.Combine(recording, "Index.hrs"), "");
            var layer = new AnnotationLayer(new FileInfo(Path.Combine(recording, "Index.hrs")), null);
            var note = Path.Combine(Data.NewFolder(), "note.txt");
            File.WriteAllText(note, "seen");
            var wf = new ThreadlessWorkFlowFactory(new Services()).CreateWorkFlow(Data.Flow(
                new[,] { { "Begin", "WorkFlow.Operators.BasicStates.BeginState" }, { "Note", "WorkFlow.Operators.Annotations.AnnotationFromFilenameAndGPS" } },
                new[,] { { "Begin", "Note" } }));
            // The dictionary gives the operator the layer to edit and the title note.
            wf.SetOperatorBy<IHasDictionary, IDictionary<string, object>>(new Dictionary<string, object> { { "editlayer", layer }, { "title", "note" } });

            // The file name arrives first and the GPS fix second; the feature is placed once both
            // have been received.
            wf.Insert(new Packet(note, Packet.DISPOSE_TYPE.DISPOSABLE, "string"));
            wf.Insert(new Packet(new SerializebleGPSInfo { longtitude = 6.5, lattitude = 52.25 }, Packet.DISPOSE_TYPE.DISPOSABLE, "SerializebleGPSInfo"));

            var feature = layer.FeatureCollection.Features.Single();
            // The attachment is stored by its file name only, without a folder.
            Assert.Equal("note.txt", feature.Attributes[AnnotationLayer.FIELD_ATTACHMENTS]);
            // The attachment's content was copied into the folder that the feature's directory
            // attribute names under the layer's Path.
            Assert.Equal("seen", File.ReadAllText(Path.Combine(layer.Path, (string)feature.Attributes[AnnotationLayer.FIELD_DIRECTORY], "note.txt")));
        }
    }
}
