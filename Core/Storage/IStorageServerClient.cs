using Core.Models;
using Core.Models.Types;
using Core.Utils.Types;


namespace Core.Storage
{
	/// <summary>
	/// Extends IStorageClient with recording, grabber, camera-control and data-sending operations
	/// for clients that feed the server.
	/// </summary>
	public interface IStorageServerClient : IStorageClient
	{
        #region Events

        event HandleNewImageEvent NewImageEvent;

        event HandleGrabberCommandEvent NewGrabberCommandEvent;

        #endregion



        /// <summary>
        /// Redeclares IStorageClient members. The implementations are the same methods in both
        /// interfaces.
        /// </summary>
        string GetCurrentRecordingPath();



        RecordingList GetRecordingList(bool getCurrentRecording);



        RecordingMode GetRecordingMode();



        string GetRecordingPath();



        /// <summary>
        ///     Open the camera for live streaming
        /// </summary>
        void OpenLiveStream();



        // Sends a command to the grabber
        void SendGrabberCommand(GrabberCommand cmd);



        void SetGrabberErrorHandler(ObjectHandler function);



        void SetGrabberStatusHandler(ObjectHandler function);



        /// <summary>
        ///     Ask the StorageServer to pause the current recording
        /// </summary>
        void PauseRecording();

        /// <summary>
        ///     Ask the StorageServer to resume recording
        /// </summary>
        void ResumeRecording();

        /// <summary>
        ///     Ask the StorageServer to start recording
        /// </summary>
        /// <param name="filePrefix">The name of the recording</param>
        void StartRecording(string filePrefix);

        /// <summary>
        ///     Ask the StorageServer to stop recording
        /// </summary>
        void StopRecording();

        #region Abstract functions

        /// <summary>
        ///     Each type of client should be registered
        ///     Register messagehandler, CommandHandler is included at registration
        /// </summary>
        void RegisterGrabber(string grabberType, int id);
        void RegisterGrabber();

        // Send the cameraConfiguration to the CameraServer
        void SendCameraServerConfig();


        void SendSaveRecordingSummary(string RecordingPath, RecordingSummaryConfiguration recordingSummary);

        void SetCameraServerConfig(CameraServerConfiguration conf);
        /// <summary>
        /// Declared only here. StorageClient has no matching member, so an implementing class must
        /// supply it.
        /// </summary>
        void SetSensorServerConfig(SensorServerConfiguration conf);

        /// <summary>
        /// Returns the position through the ref parameters. The bool reports whether the read
        /// succeeded.
        /// </summary>
        bool GetCamLoction(int CamID, ref int pan, ref int tilt, ref int zoom);

        void FlipDayNightMode(int CamID, bool dayMode);




        /// <summary>
        ///     Ask the StorageServer to force start recording if recordingbuffer is full
        /// </summary>
        void ForceRecording();

        string GetCurrentRecording();

        #endregion

        #region DataSending

        // Send images to the CameraServer, in recording mode will images
        // be recorded
        void SendImage(SerializebleImage img);
        /// <summary>
        /// Array form of SendImage for sending several images in one call.
        /// </summary>
        void SendImageArray(SerializebleImage[] img);

        /// <summary>
        ///     Sends GPS positions to the recording
        /// </summary>
        /// <param name="gps"> gps position </param>
        void SendGPS(SerializebleGPS gps);
        #endregion






        /// <summary>
        /// Sends a grabber object to the storageServer
        /// </summary>
        /// <param name="o">grabber object to send</param>
        void SendGrabberObject(TelvirenObject o);

        /// <summary>
        /// Sends a grabber image to the storageServer
        /// </summary>
        /// <param name="o">grabber object to send</param>
        void SendGrabberImage(SerializebleImage o);

        // Ecposure
        void SetExposure(int CamID, uint exposure);
        /// <summary>
        /// Exposure is unsigned, matching SetExposure.
        /// </summary>
        uint GetExposure(int CamID);

        void SetFrameRate(int CamID, float frameRate);
        float GetFrameRate(int CamID);
        void SetCodec(int CamID, int codec);
        int GetCodec(int CamID);

        void SendMoveCamCommand(int CamID, string direction);
        /// <summary>
        /// Absolute move by pan, tilt and zoom, as opposed to the direction string in the other
        /// overload.
        /// </summary>
        void SendMoveCamCommand(int CamID, int pan, int tilt, int zoom);

        void SetRecordingPath(string path);

        void SetEventMarker(string iconName);

        void SendMoveVirtualCam(int camID, int pitch, int yaw, float fov);

        /// <summary>
        /// Sends any object to the server. The serialization format is left to the implementation.
        /// </summary>
        void SendMessage(object o);
    }
}
