/*
 * Declares the callbacks an implementer receives: storage error messages, the end of
 * initialization, image batches with total and current counts, ladybug images, poses, GPS info and
 * positions, frame completion, and play or recording mode changes. It also supplies the map of
 * cameras to retrieve.
 */
using System.Collections.Generic;
using Core.Utils.Types;

namespace Core.Storage
{
    public interface IReaderParent
    {
        void SendStorageError(string message);

        void HandleHasFinishedInitialization();

        Dictionary<int, bool> GetCamsListToRetrieve();

        void HandleImageData(
            Dictionary<int, bool> camList,
            Dictionary<int, List<SerializebleImage>> images,
            int total, int current);

        void HandleLadybugData(SerializableLadybugImage img);

        void HandlePose(SerializablePose pose);

        void HandleGPSInfo(SerializebleGPSInfo info);

        void HandleFrameDone();

        void HandleGPSPositions(GPSPositions gps);

        void HandlePlayMode(PlayMode newMode);

        void HandleRecordingMode(RecordingMode newMode);
    }
}
