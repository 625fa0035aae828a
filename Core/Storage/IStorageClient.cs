using System.Collections.Generic;
using System.Data;
using Core.Models;
using Core.Models.Types;
using Core.Utils.Types;
using System;

namespace Core.Storage
{
    /// <summary>
    /// Playback and recording contract shared by storage clients.
    /// </summary>
    public interface IStorageClient
    {
        string GetCurrentRecordingPath();
        
        RecordingMode GetRecordingMode();
        
        void StopRecording();
        
        void StartRecording(string filePrefix);


        /// <summary>
        /// Event members are part of the contract. StorageClient raises NewFrameEvent,
        /// PlayModeEvent, RecordingModeEvent and StorageReadyEvent from its Handle methods.
        /// </summary>
        event HandleNewFrameEvent NewFrameEvent;
        event HandlePlayModeEvent PlayModeEvent;
        event HandleRecordingModeEvent RecordingModeEvent;
        event HandleStorageReadyEvent StorageReadyEvent;





        #region Abstract functions

        /// <summary>
        /// Used by ISessionObserversso that they can acknowledge that a frame has benn used.
        /// </summary>
        /// <param name="camID"></param>
        void AcknowledgeCameraImage(int camID);
        void AcknowledgeCameraImage(List<int> camID);


        // Function used to close the program in a correct way
        void Close();

        CameraServerConfiguration GetCameraServerConfig();



        SerializebleCompressedCameraServerConfig GetCompressedCameraServerConfig();



        byte[] GetCompressedGPSPositions();



        SerializebleCompressedSensorServerConfig GetCompressedSensorServerConfig();



        List<string> GetDeviceList();



        /// <summary>
        /// Returns all TelvirenObjects from one frame by a given index.
        /// Attention: Do not call this function when Player is actually playing. Pause the player first!
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        List<TelvirenObject> GetFrameObjects(int index);



        DataTable GetGPSPositions();



        PlayMode GetPlayerMode();



        SensorServerConfiguration GetSensorServerConfig();



        string GetStorageVersion();




        // Used to skip in a recording, GotoFrame can handle multiple recordings. 
        // Note that goto is scheduled, and will be performed after next new frame
        void GotoFrame(GotoFrameModes gfm, int index);

        /// <summary>
        /// Jumps to a frame by its Guid. It is scheduled like the other GotoFrame overloads.
        /// </summary>
        void GotoFrame(Guid guid);



        /// <summary>
        /// Goto is scheduled, and will be performed after next new frame
        /// </summary>
        /// <param name="gfm"></param>
        void GotoFrame(GotoFrameModes gfm);

        // Used to Open a single recording
        bool OpenRecording(string path, bool autostart, bool direction);

        /// <summary>
        /// In StorageClient this calls the three-argument overload with autostart false and
        /// direction true.
        /// </summary>
        bool OpenRecording(string path);




        void PausePlaying();



        /// <summary>
        /// Resets the storageServer, i.e. sets the state to FREE
        /// </summary>
        void ResetStorage();

        // Save the configuration to file
        void SaveCameraConfig(CameraServerConfiguration conf);



        void SetConfigHandler(ObjectHandler function);



        void SetDefaultGPSPosition(double longitude, double latitude);



        // should an empty frame be recorded if no frame are found
        // default is TRUE
        void SetEmptyFrameHandler(bool fillWithEmptyFrame);



        void SetGPSHandler(ObjectHandler function);



        //Sets the time offset (in seconds) for the datat gps.
        // Default GPS time equals recording time in Windows UTC.
        // GPS offset adds a time offset...

        void SetGPSOffset(long offsetMs);



        void SetImageHandler(ObjectHandler function);



        void SetMarkHandler(ObjectHandler function);




        void SetPlayModeHandler(ObjectHandler function);

        /// <summary>
        /// The number of frames to skip is passed as is. No range check is made here.
        /// </summary>
        void SetSkippedFrames(int framesToSkip);

        void SetStorageErrorHandler(ObjectHandler function);

        void StartPlaying(bool normalPlay);

        void StopPlaying();





        #endregion
    }
}
