/*
 * Runs storage clients against an in-process StorageServer created for each test. Its Log callback
 * feeds a blocking queue, so a test confirms that the server handled a message by waiting for that
 * message's log line. The tests cover a viewer receiving an image that a second client sends, a
 * sensor setup stored and fetched back whole, and a converter that registers and acknowledges a
 * raw frame. Dispose stops the server after every test, so the next test can start its own.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Core.Convertors.LadybugConvertor;
using Core.Models.Types;
using Core.Storage;
using Core.Utils.Types;
using Xunit;

namespace Tests.Storage
{
    /// <summary>
    /// The storage clients against the storage server stand-in (stubs/StorageServer) on
    /// 127.0.0.1:4603, the StorageServerAddress setting. The tests share the port, so they stay in
    /// this one class.
    /// </summary>
    public class StorageServerTests : IDisposable
    {
        /// <summary>
        /// Every line the server logs, in the order logged; Told consumes from it.
        /// </summary>
        private readonly BlockingCollection<string> _told = new BlockingCollection<string>();
        private readonly StorageServer.StorageServer _server;

        public StorageServerTests()
        {
            // Bound to the loopback address, with each log line added to _told from whatever
            // thread the server logs on.
            _server = new StorageServer.StorageServer("127.0.0.1") { Log = _told.Add };
        }

        public void Dispose()
        {
            _server.Dispose();
        }

        /// <summary>Whether the server tells the line within ten seconds.</summary>
        private bool Told(string line)
        {
            string told;
            // Each TryTake waits up to ten seconds for the next line and discards lines that do
            // not match, so a later Told sees only lines logged after the matched one. The method
            // gives up once ten seconds pass without any new line, however long it has waited in
            // total.
            while (_told.TryTake(out told, 10000))
                if (told == line)
                    return true;
            return false;
        }

        [Fact]
        public void ViewerOpensARecordingAndReceivesTheImagesAGrabberSends()
        {
            var viewer = new StorageServerClient();
            var grabber = new StorageServerClient();
            try
            {
                var images = new BlockingCollection<SerializebleImage>();
                viewer.NewImageEvent += images.Add;
                viewer.RegisterViewer();
                Assert.False(viewer.ConnectionIsClosed());
                Assert.True(viewer.OpenRecording("/recordings/drive", true, true));
                Assert.Equal("/recordings/drive", viewer.GetCurrentRecordingPath());

                // Sent by the other client, so the image can reach the viewer only through the
                // server; TryTake then waits up to ten seconds for it.
                grabber.SendImage(new SerializebleImage { cam = 3, index = 1, imageData = new byte[] { 9, 8 } });
                SerializebleImage image;
                Assert.True(images.TryTake(out image, 10000), "no image");
                Assert.Equal(3, image.cam);
                Assert.Equal(new byte[] { 9, 8 }, image.imageData);
            }
            finally
            {
                // Both clients are closed even when an assertion fails, before Dispose stops the
                // server.
                viewer.Close();
                grabber.Close();
            }
        }

        [Fact]
        public void SensorSetupGivenToTheServerComesBackWhole()
        {
            var client = new StorageServerClient();
            try
            {
                var setup = new SensorServerConfiguration();
                var gps = new SensorServer("Gps");
                gps.Sensors.Add(new SensorConfiguration { Name = "GPS device", Port = "COM3", Data = "4800" });
                setup.SensorServers.Add(gps);
                client.SetSensorServerConfig(setup);
                // The server handles each message on a pool thread, so the request waits for the setup.
                Assert.True(Told("sensor setup kept"));

                // Exactly one server of type Gps with exactly one sensor must come back;
                // Assert.Single returns that element for the checks below.
                var sensor = Assert.Single(Assert.Single(client.GetSensorServerConfig().SensorServers, s => s.Type == "Gps").Sensors);
                Assert.Equal("COM3", sensor.Port);
                Assert.Equal("4800", sensor.Data);
            }
            finally
            {
                client.Close();
            }
        }

        [Fact]
        public void LadybugConvertorConnectsAndAcknowledgesTheRawFramesTheServerHandsIt()
        {
            using (var ladybug = new TestLadybugContextProvider())
            {
                // As the LadybugConvertor program makes it: connected to the setting's address.
                var converter = new LadybugConverter(ladybug, null);
                var grabber = new StorageServerClient();
                try
                {
                    Assert.True(Told("received RegisterConvertor"));
                    // A 16 by 96 frame at one byte per pixel, 1536 bytes, which the server hands
                    // to the registered convertor.
                    grabber.SendGrabberObject(new SerializableLadybugImage { uiCols = 16, uiRows = 96, uiFullCols = 16, uiFullRows = 16, pData = new byte[16 * 96], uiDataSizeBytes = 16 * 96 });
                    // The stand-in SDK converts no frame; the convertor is done with it all the same.
                    Assert.True(Told("received ImageAcknowledge"));
                }
                finally
                {
                    // Stopped before the grabber closes and before Dispose shuts the server down.
                    converter.Stop();
                    grabber.Close();
                }
            }
        }
    }
}
