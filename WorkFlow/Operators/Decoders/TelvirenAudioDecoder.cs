/*
 * Plays 8-bit PCM audio carried in camera image batches. Init scans a batch for the first stream
 * with the PCM_S8 codec, keeps it, queues the packet and signals Ready, and releases any packet
 * without one. Work creates the player on first use, appends the stream bytes to its buffer and
 * acknowledges that camera to the storage client. Result returns null, so no packet flows on.
 */
using System;
using WorkFlow.Operators.BaseOperators;
using WorkFlow.Operators.Interfaces;
using WorkFlow.Interfaces;

namespace WorkFlow.Operators.Decoders
{
    public class TelvirenAudioDecoder : BaseOperator, IStorageClientOperator, IOperatorModifiable, IDisposable
    {
        private Telviren.Audio.Common.AudioPlayer _player;

        private Core.Utils.Types.SerializebleStream _audioStream;
        private Core.Storage.IStorageClient _storageClient;

        public void Dispose()
        {
            if (null != _player)
                _player.Dispose();
        }

        public override void Init(WorkFlow.Interfaces.IPacket p)
        {
            if ("SerializebleImageArray2CamIdLordeTecArray".Equals(p.DataType()))
            {
                // Cleared first so that a batch without audio leaves no earlier stream behind.
                _audioStream = null;
                foreach (var image in (p.Data() as Core.Utils.Types.Pair<int, Core.Utils.Types.SerializebleImageArray>).second.images)
                {
                    var si = image as Core.Utils.Types.SerializebleStream;
                    if (null == si || null == si.codec)
                        continue;
                    if ((int)Core.Utils.Types.CodecID.PCM_S8 == (int)si.codec.codecID)
                    {
                        _audioStream = si;

                        PacketList.Add(p);
                        Ready();

                        // Returning here skips the release below, since the packet is now held in
                        // PacketList.
                        return;
                    }
                }
            }
            p.Release();
        }

        public override void Work()
        {
            // The player is created once and reused by later calls, and Dispose releases it.
            if (null == _player)
                _player = new Telviren.Audio.Common.AudioPlayer(8000, 1, false);

            if (null != _audioStream)
            {
                _player.AddToBuffer(_audioStream.imageData, 0, _audioStream.imageData.Length);
                
                // Set must have been called with the storage client before Work, which uses it
                // without a null check.
                _storageClient.AcknowledgeCameraImage(_audioStream.cam);
            }
        }

        public override WorkFlow.Interfaces.IPacket Result()
        {
            return null;
        }

        public void Set<T>(T obj)
        {
            if (typeof(T) == typeof(Core.Storage.IStorageClient))
                _storageClient = (Core.Storage.IStorageClient)(object)obj;
        }
    }
}
