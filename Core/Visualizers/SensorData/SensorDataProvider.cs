/*
 * Turns recorded protobuf message files into a lazy stream of per-sensor data points, each stamped
 * with its message's UTC time. GetMessages reads messages one at a time. The file overloads skip
 * messages that lack a UTC coordinate or sensors. The directory overload chains the .dat files and
 * raises DirectoryProgress after each one.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Storage.Reader;
using Telviren.SDK.Data.FileFormat;
using Telviren.SDK.Interfaces;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Messages.Coordinates;

namespace Core.Visualizers.SensorData
{
    internal class SensorDataProvider
    {
        public event ProgressEventHandler DirectoryProgress;

        public IEnumerable<SensorDataPoint> Get(FileInfo file)
        {
            return Get(file, ulong.MaxValue);
        }

        public IEnumerable<SensorDataPoint> Get(FileInfo file, ulong maximumMessages)
        {
            foreach (var message in GetMessages(file))
            {
                var coordinate = message.Coordinates.OfType<IUTCTimeCoordinate>().FirstOrDefault();

                if (coordinate == null || message.Sensors == null)
                {
                    continue;
                }

                foreach (var sensor in message.Sensors)
                {
                    // Changes the sensor object itself, so the filled-in name stays on it.
                    sensor.Name = sensor.Name ?? message.SourceId;

                    yield return new SensorDataPoint(coordinate.UtcDateTime, sensor);
                }
            }
        }

        public IEnumerable<SensorDataPoint> Get(DirectoryInfo directory)
        {
            FileInfo[] files;

            try
            {
                // Only the top directory is listed. An IOException, such as a missing directory,
                // ends the sequence with no points and no progress event.
                files = directory.GetFiles("*.dat");
            }
            catch (IOException)
            {
                yield break;
            }

            for (int i = 0; i < files.Length; i++)
            {
                FileInfo file = files[i];

                string filename = Path.GetFileNameWithoutExtension(file.Name);

                // Any stops at the first point found, so this only probes the file. The file is
                // then read again from the start for the full sequence.
                if (Get(file, 5).Any())
                {
                    foreach (var sensorDataPoint in Get(file))
                    {
                        // Only reached when both the sensor name and the message source id were
                        // null. A nameless sensor in run1.dat becomes run1.
                        sensorDataPoint.Sensor.Name = sensorDataPoint.Sensor.Name ?? filename;

                        yield return sensorDataPoint;
                    }
                }

                // Raised for every file, including files that produced no points.
                OnDirectoryProgress(new ProgressEventArgs(i + 1, files.Length));
            }
        }

        private void OnDirectoryProgress(ProgressEventArgs progressEventArgs)
        {
            // Copying to a local means an unsubscribe between the check and the call can't cause a
            // NullReferenceException.
            var handler = DirectoryProgress;
            if (handler != null)
            {
                handler(this, progressEventArgs);
            }
        }

        private static IEnumerable<IMessage> GetMessages(FileInfo file)
        {
            var stream = RecordingStreamsFactory.GetProtobufRecordingStream(file.FullName);
            // The reader is disposed when enumeration finishes or when the caller disposes the
            // enumerator early.
            using (var reader = stream.CreateReader())
            {
                IMessage message = reader.ReadNext();
                while (message != null)
                {
                    yield return message;
                    message = reader.ReadNext();
                }
            }
        }
    }
}
