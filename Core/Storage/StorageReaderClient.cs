/*
 * Connects a StorageReader to the StorageClient API. Client commands such as open, play, goto,
 * speed and GPS offset are forwarded to _reader. The reader calls back through IReaderParent with
 * GPS, pose, image and Ladybug data, which is appended to the inherited frame list. Camera images
 * pass a per-camera acknowledgement gate, so each camera contributes at most one batch until the
 * consumer acknowledges it again. Opening stops the player, records the path, loads the setup
 * through the overridable TryLoadCameraServerConfiguration, clears the ack lists and restarts the
 * reader.
 */
using System;
using System.Net.Sockets;
using Core.Utils;
using Core.Convertors.LadybugConvertor;
using Core.Storage;
using System.Windows.Forms;
using Core.Utils.Types;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics.Contracts;
using System.Data;
using System.IO;
using ObneNex.Interfaces;
using Core.Storage.Reader;
using Core.Models.Types;
using Core.Layers.Interfaces;

namespace Core.Storage
{
    public class StorageReaderClient : StorageClient, IReaderParent
    {
        /// <summary>
        /// Per-camera acknowledgement flags: a camera's image enters a frame only while its flag is
        /// set, and adding the image clears the flag until the next acknowledgement.
        /// </summary>
        protected CongestionControl _congestionControl = new CongestionControl();
        /// <summary>
        /// Path of the open recording; this class treats it as a directory holding the setup file,
        /// while subclasses may store a file path.
        /// </summary>
        protected string _currentRecording;
        protected string _currentSetupFile;
        protected StorageReader _reader;
        LadybugConverter _converter;

        public StorageReaderClient(StorageReader storageReader, ObneNex.Interfaces.ILadybugContextProvider contextProvider, IGraphicsContextProvider gfxContextProvider)
        {
            _reader = storageReader;
            // The reader reports data back through IReaderParent, so Parent must be set before it
            // starts playing.
            _reader.Parent = this;
            
            _converter = new LadybugConverter(false,contextProvider,gfxContextProvider);
            _converter.SetCompressionMode(true);
            // Reader progress is raised again through the inherited OnProgressChanged.
            _reader.ProgressChanged += (s, a) => this.OnProgressChanged(a);
        }

        ~StorageReaderClient()
        {
            _reader.StopPlayer();
        }

        public CameraServerConfiguration CameraServerConfig{get;set;}
        public SensorServerConfiguration SensorServerConfig{ get; set; }

        public override void AcknowledgeCameraImage(int camID)
        {
            _congestionControl.SetAck(camID,true);
        }

        public override void AcknowledgeCameraImage(List<int> camIDs)
        {
            foreach (int camid in camIDs)
            {
                _congestionControl.SetAck(camid, true);
            }
        }

        public override bool AddRecording(string path)
        {
            _reader.AddRecording(path);
            // The ack lists are reset whenever a recording is added, and this method always
            // reports success.
            _congestionControl.ClearAckLists();
            return true;
        }

        public override void Close()
        {
            _reader.StopPlayer();
        }

        public void CreateFramesDatabase()
        {
            _reader.CreateFramesDatabase();
        }

        public override void Dispose()
        {
            // The inherited part is disposed first, then _reader if it is set.
            base.Dispose();
            if (_reader != null)
                _reader.Dispose();
        }

        public override CameraServerConfiguration GetCameraServerConfig()
        {
            return this.CameraServerConfig;
        }

        public Dictionary<int, bool> GetCamsListToRetrieve()
        {
            return _congestionControl.GetAckList();
        }

        public override SerializebleCompressedCameraServerConfig GetCompressedCameraServerConfig()
        {
            return CameraServerConfiguration.CompressCameraConfig(CameraServerConfig);
        }

        public override byte[] GetCompressedGPSPositions()
        {
            return CompressDataTable(_reader.GetCurrentDataset());
        }

        public override string GetCurrentRecordingPath()
        {
            return _currentRecording;
        }

        public override DataTable GetGPSPositions()
        {
            Core.Models.FramesDataSet dataset = _reader.GetCurrentDataset();
            return dataset.Location;
        }

        public override SensorServerConfiguration GetSensorServerConfig()
        {
            return this.SensorServerConfig;
        }

        public override void GotoFrame(GotoFrameModes gfm)
        {
            // Modes that take no count are sent with index 0.
            _reader.GotoFrame(new GotoFrame(gfm, 0));
        }

        public override void GotoFrame(GotoFrameModes gfm, int index)
        {
            _reader.GotoFrame(new GotoFrame(gfm, index));
        }

        public override void GotoFrame(Guid guid)
        {
            _reader.GotoFrame(new GotoFrame(guid));
        }

        public void HandleGPSInfo(SerializebleGPSInfo info)
        {
            AddObjectToFrame(info);
        }

        public void HandleGPSPositions(GPSPositions gps)
        {
        }

        /// <summary>
        /// Images are grouped by camera within each list. An acknowledged camera gets all its
        /// images from that list added and its flag cleared, and images of unacknowledged cameras
        /// are dropped. With acks {1: true, 2: false}, two cam 1 images and one cam 2 image add
        /// both cam 1 images and drop cam 2. A second list in the same call then drops cam 1 as
        /// well.
        /// </summary>
        public void HandleImageData(Dictionary<int, bool> camList, Dictionary<int, List<SerializebleImage>> images, int total, int current)
        {
            foreach (var listOfImages in images.Values)
            {
                var camIds = listOfImages.Select(img => img.cam).Distinct().ToList();
                var gImages = from img in listOfImages
                              group img by img.cam;
                foreach (var imgList in gImages)
                {
                    if (_congestionControl.GetAck(imgList.Key))
                    {
                        foreach (var img in imgList)
                        {
                            this.AddObjectToFrame(img);
                        }
                        _congestionControl.SetAck(imgList.Key, false);
                    }
                }
            }
        }

        public void HandleLadybugData(SerializableLadybugImage img)
        {
            // A consumer that handles raw Ladybug data gets the image whole, with no ack check;
            // otherwise it is converted to per-camera images, each gated by that camera's ack.
            if (this.UserCanHandleRawLadybug)
            {
                this.AddObjectToFrame(img);
                return;
            }
            var images = _converter.ConvertToImages(img, false);
            foreach (var image in images)
            {
                if (_congestionControl.GetAck(image.cam))
                {
                    AddObjectToFrame(image);
                    _congestionControl.SetAck(image.cam, false);
                }
            }
        }

        public void HandlePose(SerializablePose pose)
        {
            AddObjectToFrame(pose);
        }

        public override bool OpenDirectory(string directory)
        {
            // check if the directory has the required files before opening it
            string[] recordings = Directory.GetDirectories(directory, "*", SearchOption.TopDirectoryOnly);
            bool opened = false;
            bool added = false;
            // A single recording is reported ready by the reader once it has loaded; more are
            // reported here, once the others have waited for the first one to load and been added.
            _reader.SendStorageReady = recordings.Count(r => File.Exists(Path.Combine(r, "index.hrs"))) == 1;
            // Only immediate subdirectories holding index.hrs count: the first is started and the
            // rest are added. With two such folders, SendStorageReady is false while loading, the
            // second is added and HandleHasFinishedInitialization runs here. With exactly one,
            // nothing is called here. With none, the method returns false.
            for (int i = 0; i < recordings.Length; i++)
            {
                if (File.Exists(Path.Combine(recordings[i], "index.hrs")))
                {
                    if (opened)
                    {
                        _reader.AddRecording(recordings[i]);
                        added = true;
                    }
                    else
                    {
                        _reader.StartPlayer(recordings[i]);
                        opened = true;
                    }
                }
            }
            _reader.SendStorageReady = true;
            if (added)
                HandleHasFinishedInitialization();
            return opened;
        }

        public override bool OpenRecording(string path, bool autostart, bool direction)
        {
            // until the setupfile is standarized we keep it the way it was so end users can open
            // the recordings they have recorded so far with out having to rename the files manually
            _currentSetupFile = "setup.hsf";
            // The player stops before the path changes; if the setup cannot be loaded it stays
            // stopped and CameraServerConfig keeps its previous value.
            _reader.StopPlayer();
            _currentRecording = path;
            CameraServerConfiguration conf;
            if (this.TryLoadCameraServerConfiguration(out conf))
            {
                this.CameraServerConfig = conf;
                _congestionControl.ClearAckLists();
                _reader.StartPlayer(_currentRecording,autostart,direction);
                return true;
            }
            return false;
        }

        public override void PausePlaying()
        {
            _reader.PausePlayer();
        }

        public override void SaveCameraConfig(CameraServerConfiguration conf)
        {
            // Saves into _currentRecording treated as a directory, the same place
            // TryLoadCameraServerConfiguration reads from.
            CameraServerConfiguration.Save(conf,this._currentRecording,_currentSetupFile);
        }

        public void SendStorageError(string message)
        {
            // Reader errors are stored in the inherited Error property.
            Error = message;
        }

        public override void SetGPSOffset(int offset)
        {
            _reader.SetGPSOffsetInFrames(offset);
        }

        public override void SetSkippedFrames(int framesToSkip)
        {
            // Skipping is sent as a SkipFrames goto that carries the frame count.
            _reader.GotoFrame(new GotoFrame(GotoFrameModes.SkipFrames, framesToSkip));
        }

        public void SetSpeed(double speed)
        {
            _reader.PlaybackSpeed = speed;
        }

        public void SetTimeBasedPlayBack(bool value)
        {
            _reader.PlaybackTimeBased = value;
        }

        public override void StartPlaying(bool normalPlay)
        {
            _reader.StartPlayer(normalPlay);
        }

        public override void StopPlaying()
        {
            _reader.StopPlayer();
        }

        /// <summary>
        /// Subclasses override this to look elsewhere or to generate a setup. A missing file
        /// returns false silently, while an unreadable one shows its error first.
        /// </summary>
        protected virtual bool TryLoadCameraServerConfiguration(out CameraServerConfiguration config)
        {
            string file = Path.Combine(_currentRecording, _currentSetupFile);
            config = null;
            if (File.Exists(file))
            {
                try
                {
                    config = CameraServerConfiguration.CreateFromFile(file);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Error opening " + file + ", error: " + ex.Message);
                    return false;
                }
                return true;
            }
            return false;
        }

        private void AddObjectToFrame(TelvirenObject obj)
        {
            // The inherited frame list is created on first use and collects every object of the
            // frame being assembled.
            if (frame == null)
                frame = new List<TelvirenObject>();
            frame.Add(obj);
        }

        /// <summary>
        /// Tests readability by opening the file read-only while allowing other readers and
        /// writers, then closing it at once.
        /// </summary>
        bool CamFileCanBeOpened(string currentRecording, string camFileName)
        {
            FileStream stream = null;
            if (File.Exists(currentRecording + "\\" + camFileName))
            {
                stream = new FileStream(currentRecording + "\\" + camFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            }
            if (stream != null)
            {
                stream.Close();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes camera windows whose stream files cannot be opened. Returns false only for a
        /// null configuration or server list, and true even when every window was removed.
        /// </summary>
        bool ValidateCameraServerConfiguration(string recording, Core.Models.Types.CameraServerConfiguration cameraServerConfig)
        {
            if ((cameraServerConfig == null) || (cameraServerConfig.CameraServers == null))
            {
                return false;
            }
            foreach (Core.Models.Types.CameraServer cameraServer in cameraServerConfig.CameraServers)
            {
                string camFileName = null;
                if ((cameraServer.Type != null) && (cameraServer.Type == "LadyBug"))
                {
                    // With a LadybugIndex file each window has its own stream, named LADY_BUG plus
                    // StreamIndex - 1, so StreamIndex 1 gives suffix 0; otherwise one combined
                    // file decides for all windows.
                    if (File.Exists(Path.Combine(recording, "LadybugIndex")))
                    {
                        for (int cameraIndex = 0; cameraIndex < cameraServer.CameraWindowConfiguration.CameraWindows.Count; cameraIndex++)
                        {
                            Core.Models.Types.CameraWindow cameraWindow = cameraServer.CameraWindowConfiguration.CameraWindows[cameraIndex];
                            camFileName = Core.Utils.GenericFunctions.LADY_BUG;
                            camFileName += (cameraWindow.StreamIndex - 1).ToString();
                            if (!CamFileCanBeOpened(recording, camFileName))
                            {
                                cameraServer.CameraWindowConfiguration.CameraWindows.Remove(cameraWindow);
                                // Stepping back after Remove makes the element shifted into this
                                // slot get checked as well.
                                cameraIndex--;
                            }
                        }
                    }
                    else
                    {
                        if (!CamFileCanBeOpened(recording, Core.Utils.GenericFunctions.LADY_BUG))
                        {
                            cameraServer.CameraWindowConfiguration.CameraWindows.Clear();
                        }
                    }
                }
                else
                {
                    if ((cameraServer.CameraWindowConfiguration != null) && (cameraServer.CameraWindowConfiguration.CameraWindows != null))
                    {
                        for (int cameraIndex = 0; cameraIndex < cameraServer.CameraWindowConfiguration.CameraWindows.Count; cameraIndex++)
                        {
                            Core.Models.Types.CameraWindow cameraWindow = cameraServer.CameraWindowConfiguration.CameraWindows[cameraIndex];
                            // Other servers use "cam" plus the StreamIndex, for example cam3.
                            camFileName = "cam";
                            camFileName += cameraWindow.StreamIndex.ToString();
                            if (!CamFileCanBeOpened(recording, camFileName))
                            {
                                cameraServer.CameraWindowConfiguration.CameraWindows.Remove(cameraWindow);
                                cameraIndex--;
                            }
                        }
                    }
                }
            }
            return true;
        }
        #region IReaderParent Members

        /// <summary>
        /// The explicit IReaderParent members forward reader notifications to the inherited
        /// handlers.
        /// </summary>
        void IReaderParent.HandleHasFinishedInitialization()
        {
            HandleHasFinishedInitialization();
        }

        void IReaderParent.HandleFrameDone()
        {
            HandleFrameDone();
        }

        void IReaderParent.HandlePlayMode(PlayMode a)
        {
            HandlePlayMode(a);
        }

        void IReaderParent.HandleRecordingMode(RecordingMode a)
        {
            HandleRecordingMode(a);
        }

        #endregion

    }
}
