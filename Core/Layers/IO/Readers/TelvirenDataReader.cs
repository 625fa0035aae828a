/*
 * Turns a protobuf recording stream into point features, one for each generic event. The
 * constructor publishes a fixed schema of geometry, event type, event id and time stamp, then
 * opens a reader on the stream. Read pulls messages in order and keeps only those with a
 * geographic coordinate whose latitude and longitude are both set. For each generic event in a
 * kept message it builds a point at that position. Dispose closes the stream reader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using GeoAPI.Geometries;
using Telviren.SDK.Data.FileFormat;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;

namespace Core.Layers.IO.Readers
{
    internal class TelvirenDataReader : BaseReader, IFeatureReader
    {
        /// <summary>
        /// The keys are compile-time constants, so using them above their declarations is fine.
        /// </summary>
        private static readonly Dictionary<string, Type> _schema = new Dictionary<string, Type>
        {
            { "Geometry", typeof(IGeometry) },
            { EventTypeKey,typeof(string)},
            { EventIdKey,typeof(string)},
            { TimeStampKey,typeof(DateTime)}
        };

        private const string EventTypeKey = "EventType";
        private const string EventIdKey = "EventId";
        private const string TimeStampKey = "Stamp";

        private readonly Telviren.SDK.Interfaces.IRecordingStreamReader _reader;

        public TelvirenDataReader(ILayerIOSettings settings) : base(settings)
        {
            settings.AtrributeDefinitions = _schema.ToList();
            var recordingStream = RecordingStreamsFactory.GetProtobufRecordingStream(ConnectionString);
            _reader = recordingStream.CreateReader();
        }

        public IEnumerable<Feature> Read(int count)
        {
            var list = new List<Feature>();
            var x = 0;
            Telviren.SDK.Interfaces.Messages.IMessage message;
            // count limits the messages read, not the features returned: skipped messages still
            // use up the count, and a message with three events yields three features. Because x++
            // is tested before ReadNext, no further message is read once count is reached; with
            // count 2, exactly two messages are read.
            while (x++ < count && (message = _reader.ReadNext()) != null)
            {
                var geo = message.Coordinates.OfType<Telviren.SDK.Interfaces.Messages.Coordinates.IGeographicCoordinate>().FirstOrDefault();
                if (geo == null)
                    continue;
                if (geo.Latitude == null || geo.Longitude == null) continue;
                foreach (var evt in message.Events.OfType<Telviren.SDK.Interfaces.Messages.Events.IGenericEvent>())
                {
                    // Longitude becomes X and latitude becomes Y.
                    IGeometry geom = new Point(new Coordinate((double)geo.Longitude, (double)geo.Latitude));
                    var attributes = new AttributesTable();
                    attributes.AddAttribute(EventTypeKey, evt.Type);
                    attributes.AddAttribute(EventIdKey, evt.Id);
                    // A message without a UTC time coordinate gives features without a Stamp
                    // attribute; when present, the time is stored as local time.
                    var time = message.Coordinates.OfType<Telviren.SDK.Interfaces.Messages.Coordinates.IUTCTimeCoordinate>().FirstOrDefault();
                    if (time != null)
                        attributes.AddAttribute(TimeStampKey, time.UtcDateTime.ToLocalTime());

                    var feat = new Feature(geom, attributes);
                    list.Add(feat);
                }
            }

            return list;
        }

        public IEnumerable<KeyValuePair<string, Type>> AttributeDefinitions => _schema;

        public void Dispose()
        {
            _reader.Dispose();
        }
    }
}
