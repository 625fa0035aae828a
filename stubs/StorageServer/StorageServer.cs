// Stand-in for the storage (recording) server that the project's StorageServerClient reaches at
// the StorageServerAddress setting on port 4603. It speaks the project's own messages through its
// DataHandler and answers what the clients send: a recording opened (ready), the recording mode
// and path (a recording started is a new folder under the chosen path, and every viewer is told
// the mode the server switches to), the camera and sensor setups it was given, the positions of
// the GPS fixes handed on through it (until the storage is reset), it saves a recording summary
// sent where it is told (as the summary dialog saves one), and it hands frames and images on:
// raw Ladybug images to a registered convertor (to the viewers when there is none), all others to
// the viewers. It records no camera data and plays no recording itself.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Core.Models;
using Core.Storage;
using Core.Utils.Types;
using Core.Utils.UserControls;

namespace StorageServer
{
    public sealed class StorageServer : IDataHandlerParent, IDisposable
    {
        /// <summary>The port the storage clients connect to.</summary>
        public const int Port = 4603;

        private readonly TcpListener _listener;
        private readonly object _lock = new object();
        private readonly List<DataHandler> _clients = new List<DataHandler>();
        private readonly List<DataHandler> _viewers = new List<DataHandler>();
        private readonly List<DataHandler> _convertors = new List<DataHandler>();
        private RecordingMode _mode = RecordingMode.Stopped;
        private string _recordingPath = "recordings";
        private string _current;
        private SerializebleCompressedCameraServerConfig _cameraSetup;
        private SerializebleCompressedSensorServerConfig _sensorSetup;
        private readonly FramesDataSet _frames = new FramesDataSet();

        /// <summary>Tells what the server does, one line each; nothing when null.</summary>
        public Action<string> Log { get; set; }

        public StorageServer(string address)
        {
            _listener = new TcpListener(IPAddress.Parse(address), Port);
            _listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            _listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _listener.Stop();
            lock (_lock)
            {
                foreach (var client in _clients.ToList())
                    client.Stop();
            }
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                var handler = new DataHandler(this);
                lock (_lock)
                    _clients.Add(handler);
                handler.Start(client);
                Tell("client connected from " + client.Client.RemoteEndPoint);
            }
        }

        public void removeDataHandler(DataHandler handler)
        {
            lock (_lock)
            {
                _clients.Remove(handler);
                _viewers.Remove(handler);
                _convertors.Remove(handler);
            }
            Tell("client left");
        }

        public void HandleMessage(object obj)
        {
            var message = (Message)obj;
            object data = message.MessageData;
            DataHandler from = message.DataHandler;
            Tell("received " + data.GetType().Name);
            lock (_lock)
            {
                if (data is SetIDAsViewer && !_viewers.Contains(from))
                    _viewers.Add(from);
                else if (data is RegisterConvertor && !_convertors.Contains(from))
                    _convertors.Add(from);
                else if (data is OpenStream)
                {
                    // A recording has a path (its live flag is true once read: the message's
                    // constructor sets it and false is never written).
                    var open = (OpenStream)data;
                    if (!string.IsNullOrEmpty(open.path))
                        _current = open.path;
                    from.SendData(new StorageHasFinishedInitialization());
                }
                else if (data is GetRecordingMode)
                    from.SendData(new CurrentRecordingMode { mode = _mode });
                else if (data is SetRecordingPath)
                    _recordingPath = ((SetRecordingPath)data).path;
                else if (data is SetRecordingMode)
                    SetMode((SetRecordingMode)data, from);
                else if (data is GetRecordingPath)
                    from.SendData(new CurrentRecordingPath { path = _current });
                else if (data is GetCurrentRecording)
                    from.SendData(new CurrentRecording { path = _current });
                else if (data is SerializebleCompressedCameraServerConfig)
                    _cameraSetup = (SerializebleCompressedCameraServerConfig)data;
                else if (data is SerializebleCompressedSensorServerConfig)
                {
                    _sensorSetup = (SerializebleCompressedSensorServerConfig)data;
                    Tell("sensor setup kept");
                }
                else if (data is GetCameraServerConfiguration && _cameraSetup != null)
                    from.SendData(_cameraSetup);
                else if (data is GetSensorServerConfiguration && _sensorSetup != null)
                    from.SendData(_sensorSetup);
                else if (data is SaveRecordingSummary)
                {
                    var save = (SaveRecordingSummary)data;
                    RecordingSummary.SaveConfiguration(save.SavePath, save.RecSummary);
                    Tell("recording summary saved beside " + save.SavePath);
                }
                else if (data is ResetStorage)
                    _frames.Clear();
                else if (data is GetGPSPositions)
                    from.SendData(new GPSPositions(0, _frames.Tables["Location"].Rows.Count) { GPSListByteArray = new StorageClient().CompressDataTable(_frames) });
                else if (data is SerializableLadybugImage && _convertors.Count > 0 && !_convertors.Contains(from))
                    _convertors[0].SendData(data);
                else if (data is TelvirenObject || data is FrameObject)
                {
                    KeepPositions(data);
                    foreach (var viewer in _viewers.Where(v => v != from))
                        viewer.SendData(data);
                }
            }
        }

        /// <summary>
        /// Keeps the position of each GPS fix handed on, alone or in a frame, as a Location row.
        /// </summary>
        private void KeepPositions(object data)
        {
            var frame = data as FrameObject;
            var objects = frame != null ? frame.FrameObjects ?? new List<TelvirenObject>() : new List<TelvirenObject> { (TelvirenObject)data };
            foreach (var gps in objects.OfType<SerializebleGPSInfo>())
                _frames.Tables["Location"].Rows.Add(Guid.NewGuid(), gps.lattitude, gps.longtitude, gps.stamp, gps.heading, gps.altitude, null, gps.quality, gps.numberOfSatallites, gps.roll, gps.pitch, gps.NMEA);
        }

        /// <summary>
        /// Start, resume and force record, pause pauses and stop stops; a start while stopped
        /// begins a new recording folder under the recording path. The sender and every viewer are
        /// told the mode the server is in then.
        /// </summary>
        private void SetMode(SetRecordingMode set, DataHandler from)
        {
            if (set.mode == RecordingMode.Start && _mode == RecordingMode.Stopped)
            {
                _current = Path.GetFullPath(Path.Combine(_recordingPath, (set.FilePrefix ?? "") + DateTime.Now.ToString("yyyyMMdd_HHmmss")));
                Directory.CreateDirectory(_current);
                Tell("recording into " + _current);
            }
            if (set.mode == RecordingMode.Start || set.mode == RecordingMode.Resume || set.mode == RecordingMode.Force)
                _mode = RecordingMode.Running;
            else if (set.mode == RecordingMode.Pause)
                _mode = RecordingMode.Paused;
            else if (set.mode == RecordingMode.Stop)
                _mode = RecordingMode.Stopped;
            var answer = new SetRecordingMode { mode = _mode, RecordingPath = _current };
            foreach (var client in _viewers.Union(new[] { from }))
                client.SendData(answer);
        }

        private void Tell(string line)
        {
            var log = Log;
            if (log != null)
                log(line);
        }
    }

    internal static class Program
    {
        /// <summary>StorageServer.exe [address]: serves on the address (127.0.0.1, the setting's) until stopped.</summary>
        private static void Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "127.0.0.1";
            var server = new StorageServer(address) { Log = Console.WriteLine };
            Console.WriteLine("Storage server stand-in on " + address + ":" + StorageServer.Port);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
