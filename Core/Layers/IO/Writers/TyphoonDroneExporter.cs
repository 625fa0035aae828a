/*
 * Exports features as drone way points to an indented JSON file. Write orders the features by
 * their integer Sequence attribute and keeps the ordered sequence in a field.
 * ConvertFeaturesToWaypoints turns each feature into way points, and Write serializes the result
 * to the connection string path. Each way_point reads its flight values from attributes and its
 * position from the geometry centroid.
 */
namespace Core.Layers.IO.Writers
{
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using Core.Layers.Interfaces;
    using Core.Layers.Interfaces.IO;
    using NetTopologySuite.Features;
    using Newtonsoft.Json;

    /// <summary>
    /// Writes way points to a Json file for processing by a Typhoon 4k drone.
    /// </summary>
    internal class TyphoonDroneExporter : IDroneWriter
    {
        private IEnumerable<Feature> features;
        private IDictionary<string, string> options;
        
        internal TyphoonDroneExporter(IDroneLayerIOSettings settings)
        {
            this.options = settings.Options;
        }

        public DroneExportTypes ExportType
        {
            get { return DroneExportTypes.TYPHOON; }
        }

        public void Write(IEnumerable<Feature> features)
        {
            // Without a connection string the call writes nothing and reports nothing.
            if (!this.options.ContainsKey(Constants.ConnectionString))
            {
                return;
            }

            // The query is lazy: sorting and int.Parse run when ConvertFeaturesToWaypoints
            // enumerates it, and a non-integer Sequence throws FormatException at that point.
            this.features = from feature in features
                        orderby int.Parse(feature.Attributes["Sequence"].ToString())
                        select feature;

            var file = this.options[Constants.ConnectionString];
            WayPoints wayPoints = this.ConvertFeaturesToWaypoints(true);
            // File.CreateText replaces any existing file at that path.
            using (StreamWriter writer = File.CreateText(file))
            {
                writer.Write(JsonConvert.SerializeObject(wayPoints, Formatting.Indented));
            }
        }

        private WayPoints ConvertFeaturesToWaypoints(bool twice)
        {
            var wayPoints = new WayPoints();
            foreach (var feature in this.features)
            {
                wayPoints.way_points.Add(new way_point(feature));

                // Write passes true, so every feature appears twice in a row, with consecutive
                // pointer indices.
                if (twice)
                {
                    wayPoints.way_points.Add(new way_point(feature));
                }
            }

            return wayPoints;
        }
    }

    public class WayPoints
    {
        public WayPoints()
        {
            this.way_points = new List<way_point>();
        }

        /// <summary>
        /// Property names are serialized as they stand, so the JSON keys are way_points,
        /// pointerIndex, latitude and so on.
        /// </summary>
        public List<way_point> way_points { get; private set; }
    }

    public class way_point
    {
        /// <summary>
        /// Static and never reset, so indices keep climbing across exports in the same process:
        /// three features give 0 to 5, and the next export starts at 6.
        /// </summary>
        private static int sequenceCounter = 0;

        public way_point(Feature feature)
        {
            this.ParseAttributes(feature);
        }

        public int pointerIndex { get; private set; }
        public float latitude { get; private set; }
        public float longitude { get; private set; }
        public float altitude { get; private set; }
        public float roll { get; private set; }
        public float pitch { get; private set; }
        public float yaw { get; private set; }
        public float gimbalPitch { get; private set; }
        public float gimbalYam { get; private set; }

        private void ParseAttributes(Feature feature)
        {
            // A value that does not parse under the current culture leaves its field at 0.
            float value;
            if (float.TryParse(feature.Attributes["Altitude"].ToString(), out value))
            {
                this.altitude = value;
            }

            if (float.TryParse(feature.Attributes["Roll"].ToString(), out value))
            {
                this.roll = value;
            }

            if (float.TryParse(feature.Attributes["Pitch"].ToString(), out value))
            {
                this.pitch = value;
            }

            if (float.TryParse(feature.Attributes["Yaw"].ToString(), out value))
            {
                this.yaw = value;
            }

            if (float.TryParse(feature.Attributes["Gimbal Pitch"].ToString(), out value))
            {
                this.gimbalPitch = value;
            }

            if (float.TryParse(feature.Attributes["Gimbal Yaw"].ToString(), out value))
            {
                this.gimbalYam = value;
            }

            this.pointerIndex = sequenceCounter++;
            // Latitude is the centroid Y and longitude the centroid X, both narrowed to float.
            this.latitude = (float)feature.Geometry.Centroid.Y;
            this.longitude = (float)feature.Geometry.Centroid.X;
        }
    }
}
