/*
 * Wraps another StorageClient so that playback steps through the features of a layer's feature
 * collection, mapping each feature to a frame by its GUID attribute and asking the wrapped client
 * to go there. The constructor moves the wrapped client's frame handlers onto this class's own
 * event and subscribes itself instead, so each frame the inner client raises passes through here
 * first. That frame handler hands GPS info objects with the current feature to
 * FeatureUtilities.Update, then forwards the frame to the moved handlers. Play, stop, pause, close
 * and acknowledgements are forwarded unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Storage;
using System.Windows.Forms;
using Core.Utils.Types;
using Core.Utils;
using Core.Layers.Interfaces;
using Core.Layers.Utils;
using NetTopologySuite.Features;
namespace Core.Storage
{
    using System.Diagnostics.Contracts;

    public class LayerStorageReaderClient : StorageClient
    {
        /// <summary>
        /// Holds the handlers taken over from the wrapped client; they are raised only after the
        /// current feature has been updated.
        /// </summary>
        private event HandleNewFrameEvent NewFrameEvent;
        StorageClient _client;
        ILayer _layer;
        /// <summary>
        /// Feature last selected by GotoFrame; it stays null until a frame is first selected by
        /// index.
        /// </summary>
        Feature _current;
        /// <summary>
        /// Position in the layer's feature list, clamped or wrapped before each use.
        /// </summary>
        int _index;
        public LayerStorageReaderClient(ILayer layer, StorageClient client)
        {
            this._layer = layer;
            this._client = client;
            // Handlers must be copied before the inner client's list is cleared, or they would be
            // lost; each is cast to HandleNewFrameEvent.
            foreach (var handler in _client.GetNewFrameHandlers())
                this.NewFrameEvent += (HandleNewFrameEvent)handler;
            client.ClearNewFrameEvents();
            // Subscribing after the clear keeps this handler as the inner client's only
            // subscriber.
            client.NewFrameEvent += client_NewFrameEvent;
        }

        void client_NewFrameEvent(List<TelvirenObject> frameObjects)
        {
            var images = frameObjects.OfType<SerializebleGPSInfo>().ToList();
            images.ForEach(x => FeatureUtilities.Update(x, _current));
            // The event is null when the wrapped client had no handlers to take over.
            if (this.NewFrameEvent != null)
                this.NewFrameEvent(frameObjects);
        }

        public override bool OpenRecording(string path)
        {
            throw new NotImplementedException();
        }

        public override bool OpenRecording(string path, bool autostart, bool direction)
        {
            throw new NotImplementedException();
        }

        public override bool AddRecording(string path)
        {
            throw new NotImplementedException();
        }

        public override void SetSkippedFrames(int framesToSkip)
        {
            throw new NotImplementedException();
        }

        public override bool OpenDirectory(string path)
        {
            // not linked to a directory
            return false;
        }

        public override void StartPlaying(bool normalPlay)
        {
            _client.StartPlaying(normalPlay);
        }

        public override void StopPlaying()
        {
            _client.StopPlaying();
        }

        public override void PausePlaying()
        {
            _client.PausePlaying();
        }

        public override void Close()
        {
            _client.Close();
        }

        public override void SetEmptyFrameHandler(bool fillWithEmptyFrame)
        {
            throw new NotImplementedException();
        }

        public override PlayMode GetPlayerMode()
        {
            return _client.GetPlayerMode();
        }

        public override void GotoFrame(GotoFrameModes gfm)
        {
            try
            {
                switch (gfm)
                {
                    case GotoFrameModes.NextFrame:
                        // Next and previous only shift the index, then share the selection logic
                        // in the LastFrame case.
                        _index++;
                        goto case GotoFrameModes.LastFrame;

                    case GotoFrameModes.PreviousFrame:
                        _index--;
                        goto case GotoFrameModes.LastFrame;
                    case GotoFrameModes.GotoNextFrameWithObject:
                        break;
                    case GotoFrameModes.GotoPrevFrameWithObject:
                        break;
                    case GotoFrameModes.FirstFrame:
                        break;
                    case GotoFrameModes.SkipFrames:
                        break;
                    case GotoFrameModes.LastFrame:
                        // Negative indexes clamp to 0 while large ones wrap: with 5 features, -1
                        // becomes 0 and 5 becomes 0. An empty collection makes the modulo divide
                        // by zero, which the catch below absorbs.
                        if (_index < 0)
                            _index = 0;
                        else
                            _index %= _layer.FeatureCollection.Features.Count;
                        _current = _layer.FeatureCollection.Features.ElementAt(_index);
                        // The GUID attribute may be stored as a string, which is parsed, or as a
                        // Guid; any other type fails the cast and lands in the catch.
                        if (_current.Attributes["GUID"] is String)
                            _client.GotoFrame(Guid.Parse((String)_current.Attributes["GUID"]));
                        else
                            _client.GotoFrame((Guid)_current.Attributes["GUID"]);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        public override void GotoFrame(GotoFrameModes gfm, int index)
        {
            // The mode argument is ignored; the index goes through the same clamp and wrap as the
            // other modes.
            _index = index;
            this.GotoFrame(GotoFrameModes.LastFrame);
        }

        public override void GotoFrame(Guid guid)
        {
            // Jumping by Guid leaves the current feature and index unchanged.
            _client.GotoFrame(guid);
        }

        public override void AcknowledgeCameraImage(List<int> camID)
        {
            _client.AcknowledgeCameraImage(camID);
        }

        public virtual void AcknowledgeCameraImage(int camID)
        {
            _client.AcknowledgeCameraImage(camID);
        }
    }
}
