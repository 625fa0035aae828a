using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Core.Models.Types;
using Core.Storage;
using Core.Utils.Types;
using Xunit;

namespace Tests.Storage
{
    /// <summary>
    /// A storage server on 127.0.0.1:4603 built on the project's DataHandler: it answers an
    /// opened recording with its ready message and the first frame, and a path request with the
    /// recording's path. The tests share the port, so they stay in this one class.
    /// </summary>
    public class StorageServerTests : IDataHandlerParent, IDisposable
    {
        private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 4603);
        private readonly BlockingCollection<object> _received = new BlockingCollection<object>();
        private readonly DataHandler _server;
        private readonly StorageServerClient _client;
        private string _openedPath;

        public StorageServerTests()
        {
            _listener.Start();
            var accepted = _listener.AcceptTcpClientAsync();
            // The client's address is its StorageServerAddress setting (127.0.0.1).
            _client = new StorageServerClient();
            _server = new DataHandler(this);
            _server.Start(accepted.Result);
        }

        public void Dispose()
        {
            _client.Close();
            _server.Stop();
            _listener.Stop();
        }

        public void HandleMessage(object obj)
        {
            var message = (Message)obj;
            var open = message.MessageData as OpenStream;
            if (open != null)
            {
                _openedPath = open.path;
                message.DataHandler.SendData(new StorageHasFinishedInitialization());
                message.DataHandler.SendData(new FrameObject
                {
                    FrameObjects = new List<TelvirenObject> { new SerializebleImage { cam = 3, index = 1, imageData = new byte[] { 9, 8 } } }
                });
            }
            else if (message.MessageData is GetRecordingPath)
            {
                message.DataHandler.SendData(new CurrentRecordingPath { path = _openedPath });
            }
            _received.Add(message.MessageData);
        }

        public void removeDataHandler(DataHandler handler)
        {
        }

        [Fact]
        public void ClientOpensARecordingAndReceivesItsFirstFrame()
        {
            var frames = new BlockingCollection<List<TelvirenObject>>();
            _client.NewFrameEvent += frames.Add;

            Assert.False(_client.ConnectionIsClosed());
            Assert.True(_client.OpenRecording("/recordings/drive", true, true));

            List<TelvirenObject> frame;
            Assert.True(frames.TryTake(out frame, 10000), "no frame");
            var image = Assert.IsType<SerializebleImage>(Assert.Single(frame));
            Assert.Equal(3, image.cam);
            Assert.Equal(new byte[] { 9, 8 }, image.imageData);
        }

        [Fact]
        public void RequestsAreAnsweredAndSensorSetupsArriveWhole()
        {
            _client.OpenRecording("/recordings/walk", false, true);
            Assert.Equal("/recordings/walk", _client.GetCurrentRecordingPath());

            var setup = new SensorServerConfiguration();
            var gps = new SensorServer("Gps");
            gps.Sensors.Add(new SensorConfiguration { Name = "GPS device", Port = "COM3", Data = "4800" });
            setup.SensorServers.Add(gps);
            _client.SetSensorServerConfig(setup);

            object received;
            SerializebleCompressedSensorServerConfig compressed = null;
            while (compressed == null && _received.TryTake(out received, 10000))
                compressed = received as SerializebleCompressedSensorServerConfig;
            Assert.NotNull(compressed);
            var sensor = Assert.Single(Assert.Single(SensorServerConfiguration.DecompressServerConfig(compressed).SensorServers, s => s.Type == "Gps").Sensors);
            Assert.Equal("COM3", sensor.Port);
            Assert.Equal("4800", sensor.Data);
        }
    }
}
