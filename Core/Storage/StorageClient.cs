/*
 * Provides the shared base for storage clients. It declares the delegate types behind its events,
 * raises the frame, play-mode, recording-mode, ready and progress events, and turns the Location
 * table of a FramesDataSet into gzip-compressed XML and back. Two per-type registries support
 * message dispatch: a list of ObjectHandler callbacks for each message type, and a one-slot
 * semaphore for each awaited reply type. A caller registers that semaphore with AddWaitObject and
 * blocks on it with WaitForObject until SignalWaiter releases it or the retries run out. Almost
 * every other operation is a virtual that throws NotImplementedException unless a derived class
 * overrides it.
 */
using Core.Models;
using Core.Models.Types;
using Core.Utils.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Threading;

namespace Core.Storage
{
    /// <summary>
    /// Signature of the grabber command event that IStorageServerClient exposes as
    /// NewGrabberCommandEvent.
    /// </summary>
    public delegate void HandleGrabberCommandEvent(GrabberCommand cmd);

    /// <summary>
    /// Signature of NewFrameEvent; HandleFrameDone passes the frame field to it, so a handler may
    /// receive null when no objects were stored for the frame.
    /// </summary>
    public delegate void HandleNewFrameEvent(List<TelvirenObject> frameObjects);

    public delegate void HandleNewGPSEvent(SerializebleGPSRMC rmc);

    public delegate void HandleNewImageEvent(SerializebleImage img);

    public delegate void HandlePlayModeEvent(PlayMode mode);

    public delegate void HandleRecordingModeEvent(RecordingMode mode);

    public delegate void HandleStorageReadyEvent();

    /// <summary>
    /// Untyped callback shared by the per-type message handler lists and by every Set...Handler
    /// method; the receiver must cast info to the type it expects.
    /// </summary>
    public delegate void ObjectHandler(object info);

    /// <summary>
    /// Concrete but mostly unimplemented base: the event, compression and handler/wait utilities
    /// work as they are, while the operations in the Virtuals and Abstract functions regions throw
    /// until overridden.
    /// </summary>
    public class StorageClient : IDisposable, IStorageClient
    {
        /// <summary>
        /// Maps a message type to its registered handlers. AddMessageHandler keeps each list free
        /// of duplicates, and GetMessageHandlers hands out the stored list itself rather than a
        /// copy. No lock guards this dictionary, unlike _waitList.
        /// </summary>
        private readonly Dictionary<Type, List<ObjectHandler>> _messageHandler = new Dictionary<Type, List<ObjectHandler>>();

        /// <summary>
        /// Maps an awaited type to a semaphore created with count 0 and maximum 1. Every read and
        /// write of this dictionary below happens under lock(_waitList).
        /// </summary>
        private readonly Dictionary<Type, Semaphore> _waitList = new Dictionary<Type, Semaphore>();




        #region Events

        #region Event Variables

        public event HandleNewFrameEvent NewFrameEvent;

        public event HandlePlayModeEvent PlayModeEvent;

        public event HandleRecordingModeEvent RecordingModeEvent;

        public event HandleStorageReadyEvent StorageReadyEvent;

        /// <summary>
        /// Raised only through the protected OnProgressChanged, so only derived classes can report
        /// progress.
        /// </summary>
        public event ProgressChangedEventHandler ProgressChanged;
        public bool UserCanHandleRawLadybug { get; set; }

        #endregion Event Variables

        #region Event Functions

        /// <summary>
        /// Returns a snapshot array of the current subscribers. With no subscribers NewFrameEvent
        /// is null, and the call throws NullReferenceException.
        /// </summary>
        public Delegate[] GetNewFrameHandlers()
        {
            return NewFrameEvent.GetInvocationList();
        }


        /// <summary>
        /// Drops every subscriber at once; inside the declaring class a field-like event can be
        /// assigned null directly.
        /// </summary>
        public void ClearNewFrameEvents()
        {
            NewFrameEvent = null;
        }

        /// <summary>
        /// Forwards the mode to PlayModeEvent subscribers and does nothing when there are none.
        /// </summary>
        public void HandlePlayMode(PlayMode mode)
        {
            if (PlayModeEvent != null)
            {
                PlayModeEvent(mode);
            }
        }

        /// <summary>
        /// Same pattern as HandlePlayMode, for recording-mode changes.
        /// </summary>
        public void HandleRecordingMode(RecordingMode mode)
        {
            if (RecordingModeEvent != null)
            {
                RecordingModeEvent(mode);
            }
        }

        /// <summary>
        /// The delegate is copied to a local first, so a subscriber removed between the null check
        /// and the call cannot make the call hit null.
        /// </summary>
        protected void OnProgressChanged(ProgressChangedEventArgs args)
        {
            ProgressChangedEventHandler handler = ProgressChanged;
            if (handler != null) handler(this, args);
        }

        /// <summary>
        /// Holds the objects of the frame waiting to be delivered; HandleFrameDone(FrameObject)
        /// fills it and HandleFrameDone() passes it on.
        /// </summary>
        public List<TelvirenObject> frame;
        public string Error { get; set; }

        public void HandleFrameDone(FrameObject f)
        {
            // Overwrites any frame still pending, so an undelivered earlier frame is replaced and
            // not queued.
            frame = f.FrameObjects;
            HandleFrameDone();
        }

        public void HandleFrameDone()
        {
            // Without subscribers nothing is delivered and frame keeps its value, so a later
            // parameterless call still delivers it.
            if (NewFrameEvent != null)
            {
                NewFrameEvent(frame);
                // Cleared only after delivery, so the same list is not handed out twice.
                frame = null;
            }
        }

        /// <summary>
        /// Signals StorageReadyEvent subscribers; it is a no-op when there are none.
        /// </summary>
        public void HandleHasFinishedInitialization()
        {
            if (StorageReadyEvent != null)
                StorageReadyEvent();
        }
        #endregion Event Functions

        #endregion Events
        #region GZip
        /// <summary>
        /// Reverses CompressDataTable: it reads gzip-compressed XML into a new Location table. The
        /// caller's stream is rewound first, so a stream left at its end after writing can be
        /// passed directly. Neither stream is disposed here.
        /// </summary>
        public FramesDataSet.LocationDataTable DecompressDataTable(MemoryStream Datatms)
        {
            MemoryStream compressedStream = Datatms;

            compressedStream.Seek(0, SeekOrigin.Begin);
            GZipStream gzipStream = new GZipStream(compressedStream, CompressionMode.Decompress);
            FramesDataSet.LocationDataTable dt = new FramesDataSet.LocationDataTable();
            // ReadXml relies on the schema that CompressDataTable writes with
            // XmlWriteMode.WriteSchema to rebuild the columns before the rows.
            dt.ReadXml(gzipStream);
            return dt;
        }

        /// <summary>
        /// Only the table named "Location" is written. A dataset without that table yields an empty
        /// byte array, not null, and DecompressDataTable cannot read that array back.
        /// </summary>
        public byte[] CompressDataTable(FramesDataSet framesDataSet)
        {
            MemoryStream compressedStream = new MemoryStream();
            DataTable dataTable = framesDataSet.Tables["Location"];
            if (dataTable != null)
            {
                // leaveOpen is true so that compressedStream stays usable after the gzip stream
                // closes; ToArray below depends on that.
                GZipStream gZipStream = new GZipStream(compressedStream, CompressionMode.Compress, true);
                dataTable.WriteXml(gZipStream, XmlWriteMode.WriteSchema, true);
                // Closing the gzip stream flushes the remaining compressed data and the gzip
                // trailer; reading the buffer before this point would give truncated output.
                gZipStream.Close();
            }

            // ToArray copies the whole buffer regardless of the current stream position.
            return compressedStream.ToArray();
        }

        #endregion GZip

        #region Utilities

        /// <summary>
        /// Walks from toCheck up its base-type chain and compares each type, reduced to its open
        /// generic definition, with generic. For example, generic = typeof(List&lt;&gt;) and
        /// toCheck = typeof(List&lt;int&gt;) match on the first step. toCheck = typeof(object)
        /// returns false at once. Only base classes are visited, never interfaces, and toCheck must
        /// be a class type: for an interface BaseType becomes null and the next IsGenericType
        /// throws.
        /// </summary>
        public bool IsSubclassOfRawGeneric(Type generic, Type toCheck)
        {
            while (toCheck != typeof(object))
            {
                Type cur = toCheck.IsGenericType ? toCheck.GetGenericTypeDefinition() : toCheck;
                if (generic == cur)
                {
                    return true;
                }
                toCheck = toCheck.BaseType;
            }
            return false;
        }

        /// <summary>
        /// Registers a handler for a message type. It returns false and leaves the list unchanged
        /// when that delegate is already registered for the type, and true otherwise.
        /// </summary>
        public bool AddMessageHandler(Type type, ObjectHandler function)
        {
            List<ObjectHandler> value;
            if (_messageHandler.TryGetValue(type, out value))
            {
                // List.Contains uses delegate equality, so a new delegate built from the same
                // method on the same target counts as a duplicate.
                if (value.Contains(function)) return false;
                value.Add(function);
            }
            else
            {
                value = new List<ObjectHandler> {function};
                _messageHandler.Add(type, value);
            }
            return true;
        }

        /// <summary>
        /// Removes a handler from its type's list; an unknown type or a handler that was never
        /// registered is ignored.
        /// </summary>
        public void RemoveMessageHandler(Type type, ObjectHandler function)
        {
            List<ObjectHandler> value;
            if ((_messageHandler.TryGetValue(type, out value)) && (value.Contains(function)))
            {
                if (value.Count == 0)
                {
                    _messageHandler.Remove(type);
                }
                else
                {
                    value.Remove(function);
                }
            }
        }

        
        /// <summary>
        /// Creates the wait slot for a type; call it before sending the request whose reply will be
        /// awaited. If a slot already exists it is reused, so two pending waits on the same type
        /// share one semaphore and one signal.
        /// </summary>
        public void AddWaitObject(Type type)
        {
            lock (_waitList)
            {
                Semaphore sem;
                if (!_waitList.TryGetValue(type, out sem))
                {
                    // Count 0 makes the first WaitOne block until SignalWaiter releases. Maximum 1
                    // means repeated signals before a wait collapse into one.
                    sem = new Semaphore(0, 1);
                    _waitList.Add(type, sem);
                }
            }
        }

        /// <summary>
        /// Uses 250 retries of 20 ms, so the wait lasts about five seconds at most.
        /// </summary>
        public bool WaitForObject(Type type)
        {
            return WaitForObject(type, 250);
        }

        /// <summary>
        /// Returns false at once when no slot was registered for the type. Otherwise it polls in 20
        /// ms slices and pumps Windows Forms messages between them, so a UI thread calling it keeps
        /// handling events. It returns true only if a signal arrived before the retries ran out.
        /// </summary>
        public bool WaitForObject(Type type, int maxNrOfWaits)
        {
            Semaphore sem;
            lock (_waitList)
            {
                if (!_waitList.TryGetValue(type, out sem))
                {
                    return false;
                }
            }

            bool success = false;

            int waitCnt = 0;
            try
            {
                // WaitOne runs before the counter test, and waitCnt is incremented after
                // comparing. With maxNrOfWaits = 250 the body runs for waitCnt 0 through 249,
                // which gives 251 WaitOne calls and about 5 s in total. With 0 a single 20 ms
                // attempt is made.
                while ((!(success = sem.WaitOne(20))) && (waitCnt++ < maxNrOfWaits))
                {
                    // DoEvents can re-enter UI handlers, including ones that call AddWaitObject,
                    // SignalWaiter or WaitForObject for the same type, while this wait is still
                    // open.
                    System.Windows.Forms.Application.DoEvents();
                }               
            }
            catch (ObjectDisposedException e)
            {
                //sem is disposed and we will get an exception...
                Console.WriteLine("Sem closed!!!\n" + e.Message);
            }
            // Runs under the lock. Every wait ends by unregistering the type and closing the
            // semaphore, so each request needs a fresh AddWaitObject.
            lock (_waitList)
            {
                // The entry is removed only if it still holds this semaphore, so a slot registered
                // anew for the type during the wait stays in the dictionary.
                Semaphore current;
                if (_waitList.TryGetValue(type, out current) && current == sem)
                {
                    _waitList.Remove(type);
                }
                // The semaphore is closed inside the same lock that SignalWaiter takes, so a
                // Release cannot run at the same moment as the Close.
                sem.Close();
            }
            return success;
        }

        /// <summary>
        ///     Signals waiting objects
        /// </summary>
        /// <param name="type"> </param>
        public void SignalWaiter(Type type)
        {
            // Runs entirely under the lock shared with AddWaitObject and WaitForObject.
            lock (_waitList)
            {
                // Quick exit when nothing is awaited at all.
                if (_waitList.Count <= 0) return;

                Semaphore sem;
                if (_waitList.TryGetValue(type, out sem))
                {
                    try
                    {
                        // If the semaphore is already at its maximum of 1, Release throws
                        // SemaphoreFullException and the signal is dropped, not counted. A type
                        // without a registered slot is ignored, so a signal sent before
                        // AddWaitObject is lost. All other exceptions are swallowed as well.
                        sem.Release();
                    }
                    catch (SemaphoreFullException)
                    {
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stored list itself, so callers see later registrations and removals. An
        /// unknown type gets a fresh empty list, so callers can iterate without a null check.
        /// </summary>
        public List<ObjectHandler> GetMessageHandlers(Type type)
        {
            List<ObjectHandler> value;
            if (_messageHandler.TryGetValue(type, out value))
            {
                return value;
            }
            return new List<ObjectHandler>();
        }




        #endregion Utilities

        #region Virtuals

        //-------------------------------------------------------------------
        //   StorageClient functions
        //-------------------------------------------------------------------

        // Set handler function for image messages, The function is called for 
        // every message from the CameraServer
        public virtual void SetImageHandler(ObjectHandler function)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Each handler setter in this region throws until a derived client overrides it for the
        /// message kind it supports.
        /// </summary>
        public virtual void SetGrabberErrorHandler(ObjectHandler function)
        {
            throw new NotImplementedException();
        }

        public virtual void SetGrabberStatusHandler(ObjectHandler function)
        {
            throw new NotImplementedException();
        }

        public virtual void SetStorageErrorHandler(ObjectHandler function)
        {
            throw new NotImplementedException();
        }

        public virtual void SetConfigHandler(ObjectHandler function)
        {
            throw new NotImplementedException();
        }

        public virtual void SetPlayModeHandler(ObjectHandler function)
        {
            throw new NotImplementedException();
        }

        public virtual void SetGPSHandler(ObjectHandler function)
        {
            throw new NotImplementedException();
        }

        public virtual void SetMarkHandler(ObjectHandler function)
        {
            throw new NotImplementedException();
        }



        /// <summary>
        /// Listing devices, reading frame objects, the setup file name and the storage version all
        /// rest on an override; the base versions throw.
        /// </summary>
        public virtual List<String> GetDeviceList()
        {
            throw new NotImplementedException();
        }

   
        public virtual List<TelvirenObject>  GetFrameObjects(int index)
        {
            throw new NotImplementedException();
        }

        public virtual string GetCurrentSetupFile()
        {
            throw new NotImplementedException();
        }

        public virtual string GetStorageVersion()
        {
            throw new NotImplementedException();
        }
        #endregion Virtuals

        #region Abstract functions

        /// <summary>
        ///     Used by ISessionObserversso that they can acknowledge that a frame has benn used.
        /// </summary>
        /// <param name="camID"> </param>
        public virtual void AcknowledgeCameraImage(int camID)
        {
            // Both acknowledgement overloads throw here; a derived class has to override both if
            // callers use the list form as well as the single-camera form.
            throw new NotImplementedException();
        }

        public virtual void AcknowledgeCameraImage(List<int> camID)
        {
            throw new NotImplementedException();
        }


        // Send the cameraConfiguration to the CameraServer
        public virtual void SendCameraServerConfig()
        {
            throw new NotImplementedException();
        }

        // Get the cameraConfiguration from the CameraServer
        public virtual CameraServerConfiguration GetCameraServerConfig()
        {
            // Each configuration getter, plain or compressed, depends on a derived implementation.
            throw new NotImplementedException();
        }

        public virtual SensorServerConfiguration GetSensorServerConfig()
        {
            throw new NotImplementedException();
        }

        public virtual SerializebleCompressedCameraServerConfig GetCompressedCameraServerConfig()
        {
            throw new NotImplementedException();
        }

        public virtual SerializebleCompressedSensorServerConfig GetCompressedSensorServerConfig()
        {
            throw new NotImplementedException();
        }

        // Save the configuration to file
        public virtual void SaveCameraConfig(CameraServerConfiguration conf)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        ///     Resets the storageServer, i.e. sets the state to FREE
        /// </summary>
        public virtual void ResetStorage()
        {
            // Throws until overridden; the resulting state depends on the derived class.
            throw new NotImplementedException();
        }

        // Ask the camera to pant to lat/lon
        public virtual void SendMoveVirtualCam(int camID, int pitch, int yaw, float fov)
        {
            throw new NotImplementedException();
        }

        public virtual void SetDefaultGPSPosition(double longitude, double latitude)
        {
            throw new NotImplementedException();
        }

        public virtual DataTable GetGPSPositions()
        {
            // The GPS getters throw until overridden; DecompressDataTable can read
            // GetCompressedGPSPositions output only if the override uses CompressDataTable's
            // format.
            throw new NotImplementedException();
        }

        // Get the GPS strings from the gps file
        public virtual byte[] GetCompressedGPSPositions()
        {
            throw new NotImplementedException();
        }


        //Sets the time offset (in seconds) for the datat gps.
        // Default GPS time equals recording time in Windows UTC.
        // GPS offset adds a time offset...
        public virtual void SetGPSOffset(long offsetMs)
        {
            // This long overload serves IStorageClient. The int overload further down is a
            // separate virtual, so overriding one does not cover the other.
            throw new NotImplementedException();
        }


        public virtual void RegisterViewer()
        {
            // The Register... methods throw here, so registration exists only in derived classes.
            throw new NotImplementedException();
        }

        /// <summary>
        ///     Used by sensors which wants to read from the storage
        /// </summary>
        public virtual void RegisterGrabber()
        {
            throw new NotImplementedException();
        }

        public virtual void RegisterGrabber(string grabberType, int id)
        {
            throw new NotImplementedException();
        }

        public virtual void RegisterGPSUser()
        {
            throw new NotImplementedException();
        }

        public virtual void RegisterMarkUser()
        {
            throw new NotImplementedException();
        }

        public virtual void RegisterSettings()
        {
            throw new NotImplementedException();
        }


        

        /// <summary>
        /// Separate from SetGPSOffset(long); a call with an int argument binds to this overload,
        /// not to the long one.
        /// </summary>
        public virtual void SetGPSOffset(int offset)
        {
            throw new NotImplementedException();
        }





        public virtual void SendSaveRecordingSummary(string RecordingPath, RecordingSummaryConfiguration recordingSummary)
        {
            throw new NotImplementedException();
        }






        // Send images to the CameraServer, in recording mode will images
        // be recorded
        public virtual void SendImage(SerializebleImage img)
        {
            // The image and GPS senders throw until a derived client supplies the transport.
            throw new NotImplementedException();
        }


        public virtual void SendImageArray(SerializebleImage[] img)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        ///     Sends GPS positions to the recording
        /// </summary>
        /// <param name="gps"> gps position </param>
        public virtual void SendGPS(SerializebleGPS gps)
        {
            throw new NotImplementedException();
        }

        //-------------------------------------------------------------------
        //   Grabber functions
        //-------------------------------------------------------------------
        /// <summary>
        ///     Sends a Grabber object to the storageServer
        /// </summary>
        /// <param name="o">grabber object to send</param>
        public virtual void SendGrabberObject(TelvirenObject o)
        {
            // The grabber senders and the camera control setters and getters below throw until
            // overridden.
            throw new NotImplementedException();
        }

        /// <summary>
        ///     Sends a grabber image to the storageServer
        /// </summary>
        /// <param name="o">grabber object to send</param>
        public virtual void SendGrabberImage(SerializebleImage o)
        {
            throw new NotImplementedException();
        }

        // Ecposure
        public virtual void SetExposure(int CamID, uint exposure)
        {
            throw new NotImplementedException();
        }

        public virtual uint GetExposure(int CamID)
        {
            throw new NotImplementedException();
        }


        public virtual void SetFrameRate(int CamID, float frameRate)
        {
            throw new NotImplementedException();
        }

        public virtual float GetFrameRate(int CamID)
        {
            throw new NotImplementedException();
        }

        public virtual void SetCodec(int CamID, int codec)
        {
            throw new NotImplementedException();
        }

        public virtual int GetCodec(int CamID)
        {
            throw new NotImplementedException();
        }

        public virtual void SendGrabberCommand(GrabberCommand cmd)
        {
            throw new NotImplementedException();
        }



        public virtual void SendMoveCamCommand(int CamID, string direction)
        {
            throw new NotImplementedException();
        }

        public virtual void SendMoveCamCommand(int CamID, int pan, int tilt, int zoom)
        {
            throw new NotImplementedException();
        }



        /// <summary>
        /// Returns its values through the ref parameters; the base version throws before writing
        /// any of them.
        /// </summary>
        public virtual bool GetCamLoction(int CamID, ref int pan, ref int tilt, ref int zoom)
        {
            throw new NotImplementedException();
        }

        public virtual void FlipDayNightMode(int CamID, bool dayMode)
        {
            throw new NotImplementedException();
        }

        //-------------------------------------------------------------------
        //   Storage functions
        //-------------------------------------------------------------------

        // Used to Open a single recording
        public virtual bool OpenRecording(string path)
        {
            // The only body among the playback members: it calls the three-argument overload with
            // autostart false and direction true, so overriding that overload is enough for both
            // forms.
            return OpenRecording(path, false, true); // Rewind
        }



        public virtual bool OpenRecording(string path, bool autostart, bool direction)
        {
            // Throws until overridden; the one-argument form above reaches this method too.
            throw new NotImplementedException();
        }




        public virtual bool AddRecording(string path)
        {
            throw new NotImplementedException();
        }




        public virtual void SetSkippedFrames(int framesToSkip)
        {
            throw new NotImplementedException();
        }




        public virtual bool OpenDirectory(string path)
        {
            throw new NotImplementedException();
        }


        public virtual void StartPlaying(bool normalPlay)
        {
            // The playback controls and GotoFrame overloads throw here, and IStorageClient notes
            // that a goto takes effect after the next new frame.
            throw new NotImplementedException();
        }


        public virtual void StopPlaying()
        {
            throw new NotImplementedException();
        }

        public virtual void PausePlaying()
        {
            throw new NotImplementedException();
        }



        // should an empty frame be recorded if no frame are found
        // default is TRUE
        public virtual void SetEmptyFrameHandler(bool fillWithEmptyFrame)
        {
            throw new NotImplementedException();
        }



        public virtual PlayMode GetPlayerMode()
        {
            throw new NotImplementedException();
        }



        public virtual void GotoFrame(GotoFrameModes gfm)
        {
            throw new NotImplementedException();
        }

        public virtual void GotoFrame(GotoFrameModes gfm, int index)
        {
            throw new NotImplementedException();
        }


        public virtual void GotoFrame(Guid guid)
        {
            throw new NotImplementedException();
        }

        public virtual RecordingList GetRecordingList(bool getCurrentRecording)
        {
            // Throws until overridden, as do the recording path and current recording getters
            // below.
            throw new NotImplementedException();
        }

        public virtual void SetCameraServerConfig(CameraServerConfiguration conf)
        {
            throw new NotImplementedException();
        }



        // The clientObject will now be serialized and send to the
        // storage server. Serializing is done in the separate threads
        // The PCSCClient will exit afther sending, and delete all
        // allocated memory..
        // For GPS message sendGPS is recomended to avoid sending alot of messages
        public virtual void StoreObject(object o)
        {
            // Throws until overridden.
            throw new NotImplementedException();
        }



        public virtual void SetRecordingPath(string path)
        {
            throw new NotImplementedException();
        }

        public virtual string GetCurrentRecording()
        {
            throw new NotImplementedException();
        }

        public virtual string GetRecordingPath()
        {
            throw new NotImplementedException();
        }

        public virtual string GetCurrentRecordingPath()
        {
            throw new NotImplementedException();
        }








        public virtual RecordingMode GetRecordingMode()
        {
            // The recording state methods from here on throw until a derived client overrides
            // them.
            throw new NotImplementedException();
        }

        /// <summary>
        ///     Ask the StorageServer to start recording
        /// </summary>
        /// <param name="filePrefix">The name of the recording</param>
        public virtual void StartRecording(string filePrefix)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        ///     Ask the StorageServer to force start recording if recordingbuffer is full
        /// </summary>
        public virtual void ForceRecording()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        ///     Ask the StorageServer to stop recording
        /// </summary>
        public virtual void StopRecording()
        {
            throw new NotImplementedException();
        }


        public virtual void PauseRecording()
        {
            throw new NotImplementedException();
        }


        public virtual void ResumeRecording()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        ///     Graceful shutdown of the client
        /// </summary>
        public virtual void Close()
        {
            // Close throws in the base class, so a client must be a derived type that overrides it
            // before it can be shut down through IStorageClient.
            throw new NotImplementedException();
        }

        /// <summary>
        ///     Open the camera for live streaming
        /// </summary>
        public virtual void OpenLiveStream()
        {
            throw new NotImplementedException();
        }







        public virtual void SetEventMarker(string iconName)
        {
            throw new NotImplementedException();
        }




        #endregion Abstract functions

        #region IDispoable

        public virtual void SendSetRecordingMode(RecordingMode mode)
        {
            // Both recording-mode senders throw until overridden; overriding one does not cover
            // the other overload.
            throw new NotImplementedException();
        }

        public virtual void SendSetRecordingMode(RecordingMode mode, String filePrefix)
        {
            throw new NotImplementedException();
        }




        #region Overloads

        #region Abstract Virtuals

        /// <summary>
        ///     Method for handling Internalmessages
        /// </summary>
        public virtual bool GetObjectFormServer(object o)
        {
            // Both overloads throw here; maxNrOfWaits in the second has the same name as the retry
            // limit of WaitForObject.
            throw new NotImplementedException();
        }

        public virtual bool GetObjectFormServer(object o, int maxNrOfWaits)
        {
            throw new NotImplementedException();
        }


        /// <summary>
        ///     Closes the connection to the CameraServer.
        /// </summary>
        public virtual void Dispose()
        {
            // Dispose throws in the base class, so a using block around a StorageClient that lacks
            // an override ends in NotImplementedException.
            throw new NotImplementedException();
        }

        /// <summary>
        ///     Closes the connection to the server
        /// </summary>
        public virtual void CloseServerConnection()
        {
            // Closing the connection and testing whether it is closed both throw until overridden.
            throw new NotImplementedException();
        }

        /// <summary>
        ///     Returns true if connection is closed
        /// </summary>
        public virtual bool ConnectionIsClosed()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        ///     Send a message to the CameraServer and serialize it by default.
        /// </summary>
        /// <param name="o">Any Object</param>
        public virtual void SendMessage(object o)
        {
            // The generic sending methods at the end of the class throw here, so every message a
            // derived client sends travels through its own overrides.
            throw new NotImplementedException();
        }

        /// <summary>
        ///     Sends a command to be executed by the server
        /// </summary>
        /// <param name="e">Any object</param>
        public virtual void SendMessageToServer(object e, int type)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        ///     Sends a command to be executed by the server
        /// </summary>
        /// <param name="e">Any object</param>
        public virtual void SendCommandToServer(object e)
        {
            throw new NotImplementedException();
        }
        #endregion

        #endregion Overloads

        #endregion
    }
}
