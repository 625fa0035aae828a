/*
 * Sends a frame holding an image and a GPS record from one data handler to another over a loopback
 * TCP connection, then checks that the receiver rebuilds it field by field. The test class is
 * itself the parent of both handlers, so received messages reach HandleMessage, which queues them
 * for the test thread to take.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using Core.Storage;
using Core.Utils.Types;
using Xunit;

namespace Tests.Foundation
{
    public class StorageMessageTests : IDataHandlerParent
    {
        private readonly BlockingCollection<object> _received = new BlockingCollection<object>();

        [Fact]
        public void FrameOfImageAndGpsCrossesTheDataHandler()
        {
            // Port 0 lets the system choose a free port, which is read back from LocalEndpoint.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var client = new TcpClient();
            client.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
            var sender = new DataHandler(this);
            var receiver = new DataHandler(this);
            sender.Start(client);
            // AcceptTcpClient returns the server end of the connection made above.
            receiver.Start(listener.AcceptTcpClient());

            var stamp = new DateTime(2021, 3, 4, 5, 6, 7, DateTimeKind.Utc);
            sender.SendData(new FrameObject
            {
                FrameObjects = new List<TelvirenObject>
                {
                    new SerializebleImage { index = 7, stamp = stamp, cam = 2, imageData = new byte[] { 1, 2, 3 } },
                    new SerializebleGPS { index = 8, stamp = stamp },
                }
            });

            object received;
            // Waits up to 10 seconds, because the message can arrive on another thread after
            // SendData returns.
            Assert.True(_received.TryTake(out received, 10000), "no message arrived");
            var message = (Message)received;
            var frame = Assert.IsType<FrameObject>(message.MessageData);
            var image = Assert.IsType<SerializebleImage>(frame.FrameObjects[0]);
            Assert.Equal(7, image.index);
            Assert.Equal(stamp, image.stamp);
            Assert.Equal(2, image.cam);
            Assert.Equal(new byte[] { 1, 2, 3 }, image.imageData);
            Assert.IsType<SerializebleGPS>(frame.FrameObjects[1]);
            sender.Stop();
            receiver.Stop();
            listener.Stop();
        }

        public void removeDataHandler(DataHandler handler)
        {
        }

        public void HandleMessage(object obj)
        {
            // BlockingCollection lets another thread add while the test thread waits in TryTake.
            _received.Add(obj);
        }
    }
}
