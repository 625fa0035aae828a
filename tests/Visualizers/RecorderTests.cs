using System;
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using Core.Storage;
using Core.Utils.Types;
using Core.Visualizers.Recorder;
using Ninject;
using Ninject.Modules;
using Xunit;

namespace Tests.Visualizers
{
    /// <summary>
    /// The recorder talks to the storage server on 127.0.0.1:4603 (the StorageServerAddress
    /// setting and the client's fixed port); the test plays that server with the project's
    /// DataHandler: it answers the recording mode and, like the real server, reports the mode it
    /// switches to.
    /// </summary>
    [Collection("Visualizers")]
    public class RecorderTests : VisualizerTest, IDataHandlerParent
    {
        private readonly BlockingCollection<object> _received = new BlockingCollection<object>();
        private RecordingMode _mode = RecordingMode.Stopped;

        public void HandleMessage(object obj)
        {
            var message = (Core.Storage.Message)obj;
            var data = message.MessageData;
            if (data is GetRecordingMode)
            {
                message.DataHandler.SendData(new CurrentRecordingMode { mode = _mode });
            }
            var set = data as SetRecordingMode;
            if (set != null)
            {
                _mode = set.mode == RecordingMode.Start ? RecordingMode.Running : RecordingMode.Stopped;
                message.DataHandler.SendData(new SetRecordingMode { mode = _mode });
            }
            _received.Add(data);
        }

        public void removeDataHandler(DataHandler handler)
        {
        }

        private T Next<T>() where T : class
        {
            object received;
            while (_received.TryTake(out received, 10000))
            {
                if (received is T)
                    return (T)received;
            }
            return null;
        }

        private static TcpListener Listen()
        {
            // Another test may hold the port for a moment.
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    var listener = new TcpListener(IPAddress.Loopback, 4603);
                    listener.Start();
                    return listener;
                }
                catch (SocketException) when (attempt < 100)
                {
                    System.Threading.Thread.Sleep(200);
                }
            }
        }

        [Fact]
        public void RecorderStartsAndStopsARecordingIntoTheChosenFolder()
        {
            var folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "recording-" + Guid.NewGuid().ToString("N"));
            var listener = Listen();
            DataHandler server = null;
            try
            {
                var accepted = listener.AcceptTcpClientAsync();
                var kernel = new StandardKernel(new NinjectSettings { LoadExtensions = true });
                kernel.Load((INinjectModule)Activator.CreateInstance(typeof(RecorderControl).Assembly.GetType("Core.Visualizers.Recorder.RecorderModule"), true));
                // The control connects to the storage server as it is made.
                var control = kernel.Get<RecorderControl>();
                Assert.True(accepted.Wait(10000), "the recorder did not connect");
                server = new DataHandler(this);
                server.Start(accepted.Result);

                using (var form = Ui.Show(control))
                {
                    var startStop = Ui.Field<Button>(control, "btnStartStopRecording");
                    control.SetRecordingPath(folder);
                    Assert.Equal(folder, Next<SetRecordingPath>().path);

                    startStop.PerformClick();
                    Assert.Equal(RecordingMode.Start, Next<SetRecordingMode>().mode);
                    // The button's text and the mark button change in two calls of the storage
                    // client's thread.
                    var mark = Ui.Field<Button>(control, "btnMark");
                    Assert.True(Ui.WaitFor(() => startStop.Text == "Stop" && mark.Enabled), "the recorder did not follow the server into recording");

                    startStop.PerformClick();
                    Assert.Equal(RecordingMode.Stop, Next<SetRecordingMode>().mode);
                    Assert.True(Ui.WaitFor(() => startStop.Text == "Start" && !mark.Enabled));
                    control.Close();
                }
            }
            finally
            {
                if (server != null)
                    server.Stop();
                listener.Stop();
            }
        }
    }
}
