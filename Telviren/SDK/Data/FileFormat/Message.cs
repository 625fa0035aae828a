/*
 * Protobuf contracts for the messages of a recording. Each Message carries a source id, an
 * optional UTC time and geographic position, sensor readings, generic events and encoded video
 * frames. It exposes these through the IMessage views Coordinates, Events, Data and Sensors, and
 * the protobuf-net attributes fix how each member is written to the stream.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using Telviren.SDK.Interfaces.Enumerations;
using Telviren.SDK.Interfaces.Messages;
using Telviren.SDK.Interfaces.Messages.Coordinates;
using Telviren.SDK.Interfaces.Messages.Events;
using Telviren.SDK.Interfaces.Messages.Sensors;

namespace Telviren.SDK.Data.FileFormat
{
    /// <summary>
    /// A message as stored in a protobuf recording stream (*.dat).
    /// </summary>
    [ProtoContract]
    public class Message : IMessage
    {
        /// <summary>
        /// The ProtoMember numbers are the field tags in the stream; changing one makes existing
        /// recordings read into the wrong member or not at all.
        /// </summary>
        [ProtoMember(1)]
        public string SourceId { get; set; }

        [ProtoMember(2)]
        public UtcTimeCoordinate UtcTime { get; set; }

        [ProtoMember(3)]
        public GeographicCoordinate Position { get; set; }

        [ProtoMember(4)]
        public List<Sensor> SensorList { get; set; }

        [ProtoMember(5)]
        public List<GenericEvent> EventList { get; set; }

        [ProtoMember(6)]
        public List<Video> Videos { get; set; }

        public IEnumerable<object> Coordinates
        {
            // Time comes first, then position, and absent ones are left out; a message with
            // neither gives an empty sequence.
            get { return new object[] { UtcTime, Position }.Where(c => c != null); }
        }

        public IEnumerable<object> Events
        {
            // An absent list gives an empty sequence, not null.
            get { return (IEnumerable<object>)EventList ?? new object[0]; }
        }

        public IEnumerable<object> Data
        {
            get { return (IEnumerable<object>)Videos ?? new object[0]; }
        }

        public IList<ISensor> Sensors
        {
            // Unlike Events and Data, this returns null when no sensors were stored, and it builds
            // a new list on every call, so changes to the returned list do not reach SensorList.
            get { return SensorList == null ? null : SensorList.Cast<ISensor>().ToList(); }
        }
    }

    [ProtoContract]
    public class UtcTimeCoordinate : IUTCTimeCoordinate
    {
        /// <summary>
        /// The time in UTC ticks.
        /// </summary>
        [ProtoMember(1)]
        public long Ticks { get; set; }

        public DateTime UtcDateTime
        {
            get { return new DateTime(Ticks, DateTimeKind.Utc); }
        }
    }

    [ProtoContract]
    public class GeographicCoordinate : IGeographicCoordinate
    {
        /// <summary>
        /// Nullable, so a missing value stays null rather than becoming 0.
        /// </summary>
        [ProtoMember(1)]
        public double? Latitude { get; set; }

        [ProtoMember(2)]
        public double? Longitude { get; set; }

        [ProtoMember(3)]
        public double? Altitude { get; set; }
    }

    [ProtoContract]
    public class Sensor : ISensor
    {
        [ProtoMember(1)]
        public string Name { get; set; }

        /// <summary>
        /// IsRequired makes protobuf-net write Units even when it holds the default value.
        /// </summary>
        [ProtoMember(2, IsRequired = true)]
        public Units Units { get; set; }

        [ProtoMember(3)]
        public IList<double> DoubleValue { get; set; }

        [ProtoMember(4)]
        public IList<int> Dimension { get; set; }
    }

    [ProtoContract]
    public class GenericEvent : IGenericEvent
    {
        [ProtoMember(1)]
        public string Type { get; set; }

        [ProtoMember(2)]
        public string Id { get; set; }
    }
}
