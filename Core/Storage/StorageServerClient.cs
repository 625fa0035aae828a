/*
 * Client end of one TCP link to a storage server, used for playback and recording control, camera
 * and sensor setup, grabber traffic and GPS data. Outgoing calls wrap their arguments in a message
 * object and pass it to SendMessage, which hands it to the DataHandler opened by the constructor.
 * Queries use a request and answer pattern. GetObjectFormServer registers a wait and a one-shot
 * StoreObject handler for the answer type, then sends the request. When the answer arrives,
 * HandleMessage runs the handlers, which fills _recievedObject, and then signals the waiter so the
 * getter can read the field. Role registrations are sent at most once per instance, guarded by the
 * is... flags.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Core.Utils.Types;
using System.Net.Sockets;

using System.IO;
using System.Threading;
using Core.Utils;
using Core.Models.Types;

using System.Data;
using Core.Models;

namespace Core.Storage
{
	/// <summary>
	/// Passes itself to the DataHandler it creates, as the parent that owns HandleMessage and
	/// removeDataHandler.
	/// </summary>
	public class StorageServerClient : StorageClient, IDisposable, IStorageServerClient, IStorageClient, IDataHandlerParent
	{
		/// <summary>
		/// Holds the answer StoreObject kept for the latest query; getters read it with an as cast
		/// right after a successful wait, so its value only means something directly after
		/// GetObjectFormServer returns true.
		/// </summary>
		private object _recievedObject;

		//Image event
		public event HandleNewImageEvent NewImageEvent;

		//Command event
		public event HandleGrabberCommandEvent NewGrabberCommandEvent;

		public event HandleNewGPSEvent NewGPSEvent;

		/// <summary>
		/// Stays null when the connection cannot be made, so the helpers that call handler.SendData
		/// directly need a connected client.
		/// </summary>
		TcpClient client;
		DataHandler handler = null;
		/// <summary>
		/// Role flags start false and are only ever set to true, so each registration message goes
		/// out once for the lifetime of the instance.
		/// </summary>
		bool isViewer = false;
		bool isSettings = false;
		bool isGrabber = false;
        bool isGPSUser = false;
        bool isMarkUser = false;
		/// <summary>
		/// Becomes true only after handler.Start returns without throwing; cleared by a failed
		/// setup or by removeDataHandler.
		/// </summary>
		bool connected = false;
		string storageHostName;
        // Where the setup given to the server was read from; the setup sent leaves its
        // FileLocation behind (not serialized), so the one asked back gets it again.
        string cameraConfigLocation;

		#region PublicFunctions				//StorageAutonomousClientFunctions

        public override void SetImageHandler(ObjectHandler function)
        {
            // RegisterViewer sends SetIDAsViewer only the first time, so calling several
            // Set...Handler methods still produces one viewer registration.
            RegisterViewer();
            // The same function is attached to every image message type listed, so it must cope
            // with each of them.
            AddMessageHandler(typeof(SerializebleImage), function);
            AddMessageHandler(typeof(SerializebleProcessedLordeTec), function);
            AddMessageHandler(typeof(SerializebleImageArray), function);
            AddMessageHandler(typeof(SerializebleConvertedLordeTec), function);
            AddMessageHandler(typeof(SerializebleValvobexImage), function);
            AddMessageHandler(typeof(SerializebleProsilicaImage), function);
            AddMessageHandler(typeof(SerializebleLadyBugImage), function);
            AddMessageHandler(typeof(SerializableLadybugImage), function);
        }

        public override void SetGrabberErrorHandler(ObjectHandler function)
        {
            RegisterViewer();
            AddMessageHandler(typeof(GrabberError), function);
        }

        public override void SetGrabberStatusHandler(ObjectHandler function)
        {
            RegisterViewer();
            AddMessageHandler(typeof(GrabberStatus), function);
        }

        public override void SetStorageErrorHandler(ObjectHandler function)
        {
            RegisterViewer();
            AddMessageHandler(typeof(StorageError), function);
        }

        public override void SetConfigHandler(ObjectHandler function)
        {
            RegisterViewer();
            AddMessageHandler(typeof(SerializebleCompressedCameraServerConfig), function);
        }

        public override void SetPlayModeHandler(ObjectHandler function)
        {
            RegisterViewer();
            AddMessageHandler(typeof(CurrentPlayMode), function);
        }

        public override void SetGPSHandler(ObjectHandler function)
        {
            // GPS handlers register the GPS-user role instead of the viewer role.
            RegisterGPSUser();
            AddMessageHandler(typeof(SerializebleGPSInfo), function);
        }

        public override void SetMarkHandler(ObjectHandler function)
        {
            // Mark handlers likewise register only the mark-user role.
            RegisterMarkUser();
            AddMessageHandler(typeof(SerializebleMarkInfo), function);
        }

        /// <summary>
        /// Sends one ImageAcknowledge for a single camera.
        /// </summary>
        public override void AcknowledgeCameraImage(int camID)
        {
            ImageAcknowledge ack = new ImageAcknowledge();
            ack.camID = camID;
            SendMessage(ack);
        }

        public override void AcknowledgeCameraImage(List<int> camID)
        {
            // A null or empty list sends nothing; for example [1, 3] sends one
            // ImageAcknowledgeArray holding two acks, not two separate messages.
            if ((camID != null) && (camID.Count > 0))
            {
                ImageAcknowledgeArray acks = new ImageAcknowledgeArray();
                foreach (int i in camID)
                {
                    acks.Acks.Add(new ImageAcknowledge(i));
                }
                SendMessage(acks);
            }
        }

        /// <summary>
        /// Gets the camera server config.
        /// </summary>
        /// <returns>A CameraServerConfiguration object, null if error</returns>
        public override CameraServerConfiguration GetCameraServerConfig()
        {
            // Returns null both when no answer arrives and when the cast or decompression throws,
            // so callers cannot tell the two apart.
            if (GetObjectFormServer(new GetCameraServerConfiguration(), typeof(SerializebleCompressedCameraServerConfig)))
            {
                try
                {
                    SerializebleCompressedCameraServerConfig returnConf = _recievedObject as SerializebleCompressedCameraServerConfig;
                    CameraServerConfiguration config = CameraServerConfiguration.DecompressCameraConfig(returnConf);
                    // If SetCameraServerConfig was never called on this instance, the location is
                    // null here.
                    config.FileLocation = cameraConfigLocation;
                    return config;
                }
                catch (Exception) { return null; }
            }
            else
                return null;
        }

        /// <summary>
        /// Gets the sensor server config.
        /// </summary>
        /// <returns>A SensorServerConfiguration object, null if error</returns>
        public override SensorServerConfiguration GetSensorServerConfig()
        {
            // Unlike the camera config, no file location is put back on the decompressed sensor
            // config.
            if (GetObjectFormServer(new GetSensorServerConfiguration(), typeof(SerializebleCompressedSensorServerConfig)))
            {
                try
                {
                    SerializebleCompressedSensorServerConfig returnConf = _recievedObject as SerializebleCompressedSensorServerConfig;
                    return SensorServerConfiguration.DecompressServerConfig(returnConf);
                }
                catch (Exception) { return null; }
            }
            else
                return null;
        }

        public override void SaveCameraConfig(CameraServerConfiguration conf)
        {
            // Only the compressed copy gets the save flag, and cameraConfigLocation is not updated
            // here, unlike SetCameraServerConfig.
            SerializebleCompressedCameraServerConfig scfg = CameraServerConfiguration.CompressCameraConfig(conf);
            scfg.save = true;
            SendMessageToServer(scfg, 1);
        }

        public override void SendMoveVirtualCam(int camID, int pitch, int yaw, float fov)
        {
            MoveVirtualCam msg = new MoveVirtualCam();
            msg.camID = camID;
            msg.pitch = pitch;
            msg.yaw = yaw;
            msg.fov = fov;
            SendCommandToServer(msg);
        }

        public void SendDefaultGPSPosition(double longitude, double latitude)
        {
            SetDefaultGPSPosition obj = new SetDefaultGPSPosition(longitude, latitude);
            SendCommandToServer(obj);
        }

		public override System.Data.DataTable GetGPSPositions()
		{
            // Failure gives an empty DataTable rather than null, so callers can always iterate the
            // result.
            if (GetObjectFormServer(new GetGPSPositions(), typeof(GPSPositions)))
            {
                try
                {
                    GPSPositions returnConf = _recievedObject as GPSPositions;
                    // The server sends the table as compressed bytes; they are wrapped in a stream
                    // for DecompressDataTable to read.
                    MemoryStream ms = new MemoryStream(returnConf.GPSListByteArray);
                    return DecompressDataTable(ms);
                }
                catch (Exception) { return new DataTable(); }
            }
            else
                return new DataTable();
        }


        public override void RegisterGrabber()
        {
            
            // Both RegisterGrabber overloads share isGrabber, so whichever runs first wins and
            // later calls to either overload send nothing.
            if (!isGrabber)
            {
			    RegisterGrabber msg = new RegisterGrabber();
			    SendMessageToServer(msg, 1);
			    isGrabber = true;
            }
        }

        public override void RegisterGrabber(string grabberType, int id)
        {
            
            if (!isGrabber)
            {
			    // This overload tells the server the grabber type and id; the parameterless one
			    // sends a bare RegisterGrabber.
			    RegisterGrabber msg = new RegisterGrabber(grabberType, id);
			    SendMessage(msg);
			    isGrabber = true;
            }
        }

        private void RegisterGPSUser()
        {
            if (!isGPSUser)
            {
                SetIDAsGPSUser msg = new SetIDAsGPSUser();
                SendMessageToServer(msg, 1);
                isGPSUser = true;
            }
        }

        private void RegisterMarkUser()
        {
            if (!isMarkUser)
            {
                SetIDAsMarkUser msg = new SetIDAsMarkUser();
                SendMessageToServer(msg, 1);
                isMarkUser = true;
            }
        }
        #endregion

        #region StorageAutonomousClient
        public override void GotoFrame(GotoFrameModes gfm)
        {
			// Modes that need no index are sent with index 0.
			GotoFrame msg = new GotoFrame(gfm, 0);
			SendMessage(msg);
        }

        /// <summary>
        /// Sends a goto frame request to the Storage server
        /// </summary>
        /// <param name="index">The frame index used by the goto frame mode</param>
        public override void GotoFrame(GotoFrameModes gfm, int index)
        {
			GotoFrame msg = new GotoFrame(gfm, index);
			SendMessage(msg);
        }

        public override void GotoFrame(Guid guid)
        {
			// Jumps by frame Guid instead of by mode and index.
			GotoFrame msg = new GotoFrame(guid);
			SendMessage(msg);
        }

        public override void SetSkippedFrames(int framesToSkip)
        {
            // Reuses GotoFrame with the SkipFrames mode, carrying the skip count in the index
            // slot.
            GotoFrame msg = new GotoFrame(GotoFrameModes.SkipFrames, framesToSkip);
            SendMessage(msg);
        }

        /// <summary>
        /// Sends RecordingSummaryConfiguration to the Storage Server which will be used to populate StoppedRecordingSummaryInformation
        /// </summary>
        /// <param name="recordingSummary">The RecordingSummaryConfiguration to send to Storage Server</param>
        public override void SendSaveRecordingSummary(string RecordingPath, Core.Utils.Types.RecordingSummaryConfiguration recordingSummary)
        {
            SaveRecordingSummary msg = new SaveRecordingSummary(RecordingPath, recordingSummary);
            SendCommandToServer(msg);
        }

        public override void SetGPSOffset(long offsetMs)
        {
            SetGPSTimeOffset msg = new SetGPSTimeOffset(offsetMs);
            SendCommandToServer(msg);
        }

		public void SendImage(SerializebleImage img)
		{
			SendMessageToServer(img, 2);
        }

        public override uint GetExposure(int CamID)
        {
            // Returns 0 when no answer arrives, which looks the same as a real exposure of 0.
            if (GetObjectFormServer(new GetExposure(CamID), typeof(CurrentExposure)))
            {
                CurrentExposure exp = _recievedObject as CurrentExposure;
                return exp.exposure;
            }
            else
                return 0;
        }

        public override void SetExposure(int CamID, uint exposure)
        {
            SendMessage(new SetExposure(exposure, CamID));
        }

        public override void SetFrameRate(int CamID, float frameRate)
        {
            SendMessage(new SetFrameRate(frameRate, CamID));
        }

        public override float GetFrameRate(int CamID)
        {
            // Also falls back to 0 when the server does not answer.
            if (GetObjectFormServer(new GetFrameRate(CamID), typeof(CurrentFrameRate)))
            {
                CurrentFrameRate exp = _recievedObject as CurrentFrameRate;
                return exp.framerate;
            }
            else
                return 0;
        }

        public void SetCodec(int CamID, int codec)
        {
            SendMessageToServer(new SetCodec(CamID, codec), 1);
        }

        #endregion

        #region GrabberClient
        /// <summary>
        /// Sends a grabber command to the storage server
        /// </summary>
        /// <param name="cmd"></param>
		public void SendGrabberCommand(GrabberCommand cmd)
		{
			// Unlike SendMessage, this calls the handler without a null check, so it needs a
			// successful connection.
			handler.SendData(cmd);
		}

		/// <summary>
		/// Sends a command from grabber to a camera
		/// </summary>
		/// <param name="camID">CamID for the specific camera</param>
		/// <param name="direction">
		/// <br>Command is to give new direction</br>
		/// <br>Possible values; up, down, right, left, stop" </br></param>
		public void SendMoveCamCommand(int CamID, String direction)
		{
			//is internal command, need to pass this to storage
            SendMessageToServer(new MoveToLoction(CamID, direction), 1);
		}

        /// <summary>
        /// Builds the move from pan, tilt and zoom values instead of a direction word.
        /// </summary>
        public void SendMoveCamCommand(int CamID, int pan, int tilt, int zoom)
		{
			//is internal command, need to pass this to storage
            SendMessageToServer(new MoveToLoction(CamID, pan, tilt, zoom), 1);
		}

		/// <summary>
		/// Sends a command from grabber to a camera to switch day/night mode
		/// </summary>
		/// <param name="camID">CamID for the specific camera</param>
		public void FlipDayNightMode(int CamID, bool dayMode)
		{
            SendMessageToServer(new FlipDayNight(CamID), 1);
        }

		public void SendImageArray(SerializebleImage[] img)
		{
			SendMessageToServer(img, 2);
		}

		public void SendGPS(SerializebleGPS gps)
		{
			SendMessageToServer(gps, 2);
		}

		/// <summary>
		/// To be used by Grabber
		/// Sends a holder object containg e.g images
		/// </summary>
		/// <param name="o"></param>
		public void SendGrabberObject(TelvirenObject o)
		{
            Stopwatch timer = new Stopwatch();
            timer.Start();
			// Also writes straight to the handler, with the same need for a connection as
			// SendGrabberCommand.
			handler.SendData(o);
		}

        public void SendGrabberImage(SerializebleImage o)
        {
            SendImageWorker(o);
        }

        /// <summary>
        /// Shares the direct handler path, with no null check.
        /// </summary>
        private void SendImageWorker(object o)
        {
            handler.SendData(o);
        }
        #endregion

        #region IStorageServerClient
        public override bool OpenRecording(string path, bool autostart, bool direction)
        {
			// The wait is registered before OpenStream goes out, so an answer that arrives quickly
			// already has a waiter.
			AddWaitObject(typeof(StorageHasFinishedInitialization));
			OpenStream msg = new OpenStream(path);
            msg.direction = direction;
			msg.autostart = autostart;
			SendMessage(msg);

            // Only HandleMessage's initialization branch signals this wait type, so the result
            // depends on the server sending StorageHasFinishedInitialization.
            return WaitForObject(typeof(StorageHasFinishedInitialization));
        }

        public override void StartPlaying(bool normalPlay)
		{
			SetPlayMode msg = new SetPlayMode();
			// normalPlay travels only with the start mode; the stop and pause messages leave it
			// unset.
			msg.mode =  PlayMode.Start;
			msg.normalPlay = normalPlay;
			SendMessage(msg);
        }

        public override void StopPlaying()
		{
			SetPlayMode msg = new SetPlayMode();
			msg.mode =  PlayMode.Stop;
			SendMessage(msg);
		}

        public override void PausePlaying()
		{
			SetPlayMode msg = new SetPlayMode();
			msg.mode =  PlayMode.Pause;
			SendMessage(msg);
        }

        public void SetEmptyFrameHandler(bool fillWithEmptyFrame)
        {
            SetEmptyFrameMode msg = new SetEmptyFrameMode(fillWithEmptyFrame);
            SendCommandToServer(msg);
        }

        public override void SetCameraServerConfig(CameraServerConfiguration conf)
		{
            // Kept so GetCameraServerConfig can restore FileLocation on the copy it gets back.
            cameraConfigLocation = conf.FileLocation;
            SendMessage(CameraServerConfiguration.CompressCameraConfig(conf));
        }

        public void SetSensorServerConfig(SensorServerConfiguration conf)
        {
            SendMessage(SensorServerConfiguration.CompressServerConfig(conf));
        }

        #endregion

		#region StorageServerClientFunctions

        private void StoreObject(object o)
        { 
            // Overwrites any earlier answer; a single field is shared by all queries.
            _recievedObject = o;
            // Removes itself after the first object of that type, so each query leaves no handler
            // behind and later messages of the type do not overwrite the field.
            RemoveMessageHandler(o.GetType(), StoreObject);
        }

       

        public override void SetRecordingPath(string path)
		{
                SendMessage(new SetRecordingPath(path));
        }

        public override string GetCurrentRecording()
        {
            // On success returns the server's path; otherwise logs to the console and returns
            // null.
            if (GetObjectFormServer(new GetCurrentRecording(), typeof(CurrentRecording)))
            {
                CurrentRecording cr = _recievedObject as CurrentRecording;
                return cr.path;
            }
            Console.WriteLine("Did not receive GetCurrentRecording");

            return null;
        }

        public override string GetCurrentRecordingPath()
        {
            if (GetObjectFormServer(new GetRecordingPath(), typeof(CurrentRecordingPath)))
            {
                CurrentRecordingPath cr = _recievedObject as CurrentRecordingPath;
                return cr.path;
            }
            Console.WriteLine("Did not receive GetCurrentRecordingPath");

            return null;
        }

        public override RecordingMode GetRecordingMode()
        {
            // Gives RecordingMode.Unknown both when no answer arrives and when reading the answer
            // throws.
            if (GetObjectFormServer(new GetRecordingMode(), typeof(CurrentRecordingMode)))
            {
                try
                {
                    CurrentRecordingMode rm = _recievedObject as CurrentRecordingMode;
                    return rm.mode;
                }
                catch { }
            }

            return RecordingMode.Unknown;
        }


		public override void ResetStorage()
		{
			SendMessage(new ResetStorage());
		}

        public override void StartRecording(string filePrefix)
		{
            // A prefix is sent only with Start; the other modes go through the overload that sends
            // an empty string.
            SendSetRecordingMode(RecordingMode.Start, filePrefix);

            // Blocks the calling thread for 100 ms after sending; ForceRecording does the same.
            Thread.Sleep(100);
        }

        /// <summary>
        /// Triggers the storage to start writing data regardless of what triggermode is set to. Should be used with caution.
        /// Needs to be called several times since the first frame needs to be within the recording boundaries.
        /// </summary>
        public void ForceRecording()
        {
            SendSetRecordingMode(RecordingMode.Force);

            Thread.Sleep(100);
        }

        public override void StopRecording()
        {
            SendSetRecordingMode(RecordingMode.Stop);
		}

        public override void PauseRecording()
        {
            SendSetRecordingMode(RecordingMode.Pause);
        }

        public override void ResumeRecording()
        {
            SendSetRecordingMode(RecordingMode.Resume);
        }

        public override void OpenLiveStream()
        {
            // Opens the live stream with a pathless OpenStream and, unlike OpenRecording, does not
            // wait for initialization.
            OpenStream msg = new OpenStream();
			SendMessage(msg);

        }

        public override void SetEventMarker(string iconName)
        {
            EventMarker msg = new EventMarker(iconName);
            SendMessage(msg);
        }

        private void SendSetRecordingMode(RecordingMode mode)
        {
            // Modes other than Start carry an empty file prefix.
            SendSetRecordingMode(mode, "");
        }


        private void SendSetRecordingMode(RecordingMode mode, string filePrefix)
        {
            SetRecordingMode msg = new SetRecordingMode();
            msg.mode = mode;
            msg.FilePrefix = filePrefix;
            SendMessage(msg);
        }


        /// <summary>
        /// Order matters: the wait and StoreObject are set up before the request leaves.
        /// HandleMessage runs StoreObject before SignalWaiter, so a true result means
        /// _recievedObject already holds the answer.
        /// </summary>
        private bool GetObjectFormServer(object request, Type answerType)
        {
            //add to wait object
            AddWaitObject(answerType);

            // add the handler for the answer
            AddMessageHandler(answerType, StoreObject);

            //Request
            SendMessage(request);

            //wait
            return WaitForObject(answerType);
        }

        /// <summary>
        /// This overload sends through SendCommandToServer, waits for an object of the same type as
        /// the request, and passes maxNrOfWaits to WaitForObject.
        /// </summary>
        private bool GetObjectFormServer(object o, int maxNrOfWaits)
        {
            //add to wait object
            AddWaitObject(o.GetType());

            // add the handler for the answer
            AddMessageHandler(o.GetType(), StoreObject);

            // send the request
            SendCommandToServer(o);

            //wait
            return WaitForObject(o.GetType(), maxNrOfWaits);
        }

		#endregion

		#region ConstructorAndDestructor

        /// <summary>
        /// Connects to the server named by the StorageServerAddress setting.
        /// </summary>
        public StorageServerClient()
        {
            // The host name comes from the StorageServerAddress application setting.
            SetupStorageClient(Properties.Settings.Default.StorageServerAddress);
        }

        public StorageServerClient(string storageHostName)
        {
            // Connects at once; a failure leaves the object usable but reporting
            // ConnectionIsClosed.
            SetupStorageClient(storageHostName);
        }

		~StorageServerClient()
		{
			// Stops the handler when the object is finalized without an explicit Close.
			Close();
		}
		#endregion

		public void HandleNewImage(SerializebleImage img)
		{
			// Raised only when a subscriber exists; it runs on whatever thread called
			// HandleMessage.
			if (NewImageEvent != null)
				NewImageEvent(img);
		}

        public void HandleNewGPS(SerializebleGPSRMC rmc)
        {
            // Only RMC fixes raise this event; other GPS types go through the registered handlers.
            if (NewGPSEvent != null)
                NewGPSEvent(rmc);
        }

		public void HandleGrabberCommand(GrabberCommand cmd)
		{
			// Grabber commands coming from the server surface only through this event.
			if (NewGrabberCommandEvent != null)
				NewGrabberCommandEvent(cmd);
		}

		/// <summary>
		/// Dispatch order matters. Frames, images, grabber commands, RMC fixes, initialization, and
		/// recording and play mode changes are consumed here and return early. They never reach the
		/// registered handlers; only initialization also releases a waiting OpenRecording. msg is
		/// dereferenced before the null check further down, so a non-Message object throws here.
		/// </summary>
		public void HandleMessage(object obj)
		{
			// An as cast, so any object that is not a Message becomes null here.
			Message msg = obj as Message;

            if (msg.MessageData is FrameObject)
			{
				// Frame objects go to HandleFrameDone and stop here.
				HandleFrameDone(msg.MessageData as FrameObject);
				return;
			}
            
			if (msg.MessageData is SerializebleImage)
			{
				HandleNewImage(msg.MessageData as SerializebleImage);
				return;
			}

			if (msg.MessageData is GrabberCommand)
			{
				HandleGrabberCommand(msg.MessageData as GrabberCommand);
				return;
			}
            if (msg.MessageData is SerializebleGPSRMC)
            {
                HandleNewGPS(msg.MessageData as SerializebleGPSRMC);
                return;
            }
            if (msg.MessageData is StorageHasFinishedInitialization)
			{
				// Updates state first, then releases the waiting OpenRecording.
				HandleHasFinishedInitialization();
				SignalWaiter(typeof(StorageHasFinishedInitialization));
				return;
			}
            if (msg.MessageData is SetRecordingMode)
            {
                // Recording and play mode changes pushed by the server update state here and are
                // not passed to handlers or waiters.
                HandleRecordingMode((msg.MessageData as SetRecordingMode).mode);
                return;
            }
            if (msg.MessageData is SetPlayMode)
            {
                HandlePlayMode((msg.MessageData as SetPlayMode).mode);
                return;
            }

			if(msg != null && msg.MessageData != null)
			{
				// Handlers are looked up by the runtime type of the payload.
				Type t = msg.MessageData.GetType();
                List<ObjectHandler> messageHandlers = GetMessageHandlers(t);

                try
                {
                    // Iterating a copy lets a handler such as StoreObject remove itself during the
                    // loop; an exception in one handler skips the rest.
                    foreach (ObjectHandler handler in messageHandlers.ToList())
                    {
                        handler(msg.MessageData);
                    }
                }
                catch(Exception)
                {
                    //the list can be modified in another thread while the handlers are called
                }
                // Runs even if a handler threw, so a waiter is still released, though the field
                // may not have been filled.
                SignalWaiter(t);
            }
		}

		public void removeDataHandler(DataHandler handler)
		{
			// Ignores the handler argument; it only clears connected, which ConnectionIsClosed
			// then reports.
			connected = false;
		}

        #region ProtectedFunctions
        private void SetupStorageClient(string storageHostName)
        {
            this.storageHostName = storageHostName;
            
            try
            {
                // If this throws, handler stays null and SendMessage drops everything; if Start
                // throws, handler exists but connected stays false.
                client = new TcpClient(storageHostName, 4603);
                handler = new DataHandler(this);
                handler.Start(client);
                connected = true;
            }
            catch (Exception)
            {
                connected = false;
            }
            
        }

		/// <summary>
		/// Close connection to events & commands from the viewer
		/// </summary>
        public override void Close()
		{
			// Stops the handler but leaves connected unchanged.
			if(handler != null)
				handler.Stop();
		}
        #endregion


        public override bool ConnectionIsClosed()
        {
			// Reports only the connected flag and does not probe the socket.
			if(connected == false)
				return true;
			return false;
        }

        public override void SendMessage(object o)
        {
            // Messages are silently dropped when no handler exists.
            if (handler != null)
                handler.SendData(o);
        }

        /// <summary>
        /// Commands and data go over the same connection as every other message.
        /// </summary>
        public override void SendMessageToServer(object e, int type)
        {
            // The type argument, 1 or 2 at the calls here, does not change the route.
            SendMessage(e);
        }

        public override void SendCommandToServer(object e)
        {
            SendMessage(e);
        }

        public override void RegisterViewer()
        {
            // Sent once per instance; the viewer-role setters all lead here.
            if (!isViewer)
            {
                SetIDAsViewer msg = new SetIDAsViewer();
                SendMessage(msg);
                isViewer = true;
            }
        }

        public override void RegisterSettings()
        {
            // Settings registration is likewise sent only on the first call.
            if (!isSettings)
            {
                SetIDAsSettings msg = new SetIDAsSettings();
                SendMessage(msg);
                isSettings = true;
            }
        }
    }
}
