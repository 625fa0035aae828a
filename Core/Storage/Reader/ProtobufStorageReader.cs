using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Core.Models;
using Core.Utils.Types;
using Telviren.SDK.Data.FileFormat;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Interfaces.Messages.Data;

namespace Core.Storage.Reader
{
    /// <summary>
    /// Plays a protobuf recording: a folder of *.dat message streams (with their *.idx files),
    /// one stream per device. Messages holding a video frame are the images, messages holding a
    /// geographic coordinate the GPS fixes; each image's device is its stream's file name.
    /// </summary>
    public class ProtobufStorageReader : StorageReader
    {
        private string _path;

        protected override void SetFileReaderPath(string path)
        {
            _path = path;
            base.SetFileReaderPath(path);
        }

        /// <summary>
        /// Frames are built in time order: a frame takes images until a device repeats. A frame
        /// takes the last fix at or before its time (the first fix before any fix); repeated
        /// positions are then spread along the track and headings added.
        /// </summary>
        protected override bool GenerateFramesList(string path, out FramesDataSet framesDataSet, bool saveFramesSet)
        {
            framesDataSet = new FramesDataSet();
            var images = new List<Tuple<string, long, DateTime>>();
            var fixes = new List<Tuple<DateTime, IGeographicCoordinate>>();

            foreach (var file in Directory.GetFiles(path, "*.dat"))
            {
                using (var reader = RecordingStreamsFactory.GetProtobufRecordingStream(file).CreateReader())
                {
                    long offset = reader.Position;
                    IMessage message;
                    while ((message = reader.ReadNext()) != null)
                    {
                        var time = message.Coordinates.OfType<IUTCTimeCoordinate>().FirstOrDefault();
                        if (time != null)
                        {
                            var position = message.Coordinates.OfType<IGeographicCoordinate>().FirstOrDefault();
                            if (position != null && position.Latitude != null && position.Longitude != null)
                                fixes.Add(Tuple.Create(time.UtcDateTime, position));
                            if (message.Data.OfType<IVideo>().Any())
                                images.Add(Tuple.Create(Path.GetFileName(file), offset, time.UtcDateTime));
                        }
                        offset = reader.Position;
                    }
                }
            }

            if (images.Count == 0)
                return false;

            fixes.Sort((x, y) => x.Item1.CompareTo(y.Item1));
            var frame = new List<Tuple<string, long, DateTime>>();
            foreach (var image in images.OrderBy(i => i.Item3))
            {
                if (frame.Any(i => i.Item1 == image.Item1))
                {
                    AddFrame(framesDataSet, frame, fixes);
                    frame.Clear();
                }
                frame.Add(image);
            }
            AddFrame(framesDataSet, frame, fixes);

            UtilityMethods.LinearInterpolatePositions(framesDataSet);
            UtilityMethods.AddHeadingToFramesDataSet(framesDataSet);

            if (saveFramesSet)
                SaveFramesSet(path, framesDataSet);
            return true;
        }

        private static void AddFrame(FramesDataSet framesDataSet, List<Tuple<string, long, DateTime>> frame, List<Tuple<DateTime, IGeographicCoordinate>> fixes)
        {
            DateTime stamp = frame[0].Item3;
            var fix = fixes.LastOrDefault(f => f.Item1 <= stamp) ?? fixes.FirstOrDefault();
            var location = fix == null ? null : fix.Item2;

            var row = (FramesDataSet.LocationRow)framesDataSet.Location.NewRow();
            row.GUID = Guid.NewGuid();
            row.Lattitude = location == null ? 0 : location.Latitude.Value;
            row.Longtitude = location == null ? 0 : location.Longitude.Value;
            row.Altitude = location == null ? 0 : location.Altitude ?? 0;
            row.Stamp = stamp;
            row.Heading = row.Azimuth = row.Quality = row.Roll = row.Pitch = 0;
            row.NumberOfSatallites = 0;
            // The messages hold no NMEA sentence, so a frame has none (and is merged with no other).
            framesDataSet.Location.Rows.Add(row);

            foreach (var image in frame)
                framesDataSet.Image.Rows.Add(Guid.NewGuid(), row.GUID, "/", image.Item1, (decimal)image.Item2);
        }

        protected override SerializebleImage GetNextImageFromStream(string device, long offset)
        {
            var message = ReadMessage(device, offset);
            var video = message == null ? null : message.Data.OfType<IVideo>().FirstOrDefault();
            return video == null ? null : SerializableImageFactory.ConvertToSerializableImage(device, video, message);
        }

        protected override SerializableLadybugImage GetLadybugImage(DataRow[] imageRows)
        {
            string device = imageRows[0]["Path"].ToString() != "/"
                ? Path.Combine(imageRows[0]["Path"].ToString(), imageRows[0]["File"].ToString())
                : imageRows[0]["File"].ToString();
            var message = ReadMessage(device, Convert.ToInt64(imageRows[0]["Offset"]));
            var video = message == null ? null : message.Data.OfType<IVideo>().FirstOrDefault();
            return video == null ? null : SerializableImageFactory.ConvertToSerializableLadybugImage(video, message);
        }

        /// <summary>
        /// The message at offset of a device's stream; null when the stream does not exist.
        /// </summary>
        private IMessage ReadMessage(string device, long offset)
        {
            string file = Path.Combine(_path, device);
            if (!File.Exists(file))
                return null;

            using (var reader = RecordingStreamsFactory.GetProtobufRecordingStream(file).CreateReader())
            {
                reader.Position = offset;
                return reader.ReadNext();
            }
        }
    }
}
