/*
 * Turns a track's frames and their forward and reverse line-of-sight results into point features,
 * each carrying both distances, their minimum, the frame number and an RGB color graded by that
 * minimum. ExportToLayer wraps the features in a new layer with the matching schema, while Fill
 * appends them to an existing edit layer and Clear empties one; both commit their edits.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Core.Utils.Interfaces;
using Core.Layers.Interfaces;
using Core.Layers.GenericOverlay;
using NetTopologySuite.Features;

namespace Core.Visualizers.MasterMind
{
    public class LayerExporter
    {
        /// <summary>
        /// These names are shared by Schema and CreateAttributes, so a rename must keep both in
        /// step.
        /// </summary>
        private const string LOS_DIST_ATTR = "LOS_DIST";
        private const string LOS_DIST_R_ATTR = "LOS_DIST_R";
        private const string LOS_DIST_MIN_ATTR = "LOS_DIST_MIN";
        private const string FRAME_NR_ATTR = "FRAME_NR";

        private const string COLOR_R_ATTR = "COLOR_R";
        private const string COLOR_G_ATTR = "COLOR_G";
        private const string COLOR_B_ATTR = "COLOR_B";

        private readonly List<Frame> _frames;
        /// <summary>
        /// Indexed by frame number; only Item2, the distance, is read here.
        /// </summary>
        private readonly List<Tuple<int, double>> _maxVisibleFramesAndDistances;
        private readonly List<Tuple<int, double>> _maxVisibleFramesAndDistancesReverse;
        private readonly double _maxDistance;
        private IUnitDisplay _units;

        /// <summary>
        /// Added to every frame altitude before conversion by ToMetric; set it before exporting.
        /// </summary>
        public double AltitudeOffsetInMeter;

        public LayerExporter(List<Frame> frames, List<Tuple<int, double>> maxVisibleFramesAndDistances, List<Tuple<int, double>> maxVisibleFramesAndDistancesReverse, double maxDistance, IUnitDisplay units)
        {

            _frames = frames;
            _maxVisibleFramesAndDistances = maxVisibleFramesAndDistances;
            _maxVisibleFramesAndDistancesReverse = maxVisibleFramesAndDistancesReverse;
            _maxDistance = maxDistance;
            _units = units;
        }

        public static List<KeyValuePair<string, Type>> Schema()
        {
            return new List<KeyValuePair<string, Type>>()
            {
                new KeyValuePair<string,Type>(LOS_DIST_ATTR, typeof(double)),
                new KeyValuePair<string,Type>(LOS_DIST_R_ATTR, typeof(double)),
                new KeyValuePair<string,Type>(LOS_DIST_MIN_ATTR, typeof(double)),
                new KeyValuePair<string,Type>(FRAME_NR_ATTR, typeof(int)),
                new KeyValuePair<string, Type>(COLOR_R_ATTR, typeof(byte)),
                new KeyValuePair<string, Type>(COLOR_G_ATTR, typeof(byte)),
                new KeyValuePair<string, Type>(COLOR_B_ATTR, typeof(byte))
            };
        }

        public ILayer ExportToLayer(string layerName)
        {
            var result = new MyLayer(layerName, Schema(), CreateFeatures());
            return result;
        }

        private List<Feature> CreateFeatures()
        {
            var list = new List<Feature>();
            // The reverse list's count sets how many features are built; _frames and the forward
            // list are read at the same index and must be at least as long.
            for (int i = 0; i < _maxVisibleFramesAndDistancesReverse.Count; i++)
            {
                list.Add(new Feature(
                    CreateGeometry(_frames[i]),
                    CreateAttributes(i)
                    ));
            }

            return list;
        }

        private NetTopologySuite.Features.IAttributesTable CreateAttributes(int frameNr)
        {
            IAttributesTable table = new AttributesTable();

            var field1 = _maxVisibleFramesAndDistances[frameNr].Item2;
            var field2 = _maxVisibleFramesAndDistancesReverse[frameNr].Item2;

            // The smaller of the two directions decides the color.
            var field3 = Math.Min(field1, field2);

            table.AddAttribute(LOS_DIST_ATTR, field1);
            table.AddAttribute(LOS_DIST_R_ATTR, field2);
            table.AddAttribute(LOS_DIST_MIN_ATTR, field3);
            table.AddAttribute(FRAME_NR_ATTR, frameNr);

            var color = GetColor(field3);

            table.AddAttribute(COLOR_R_ATTR, color.R);
            table.AddAttribute(COLOR_G_ATTR, color.G);
            table.AddAttribute(COLOR_B_ATTR, color.B);

            return table;
        }

        private Color GetColor(double minDistance)
        {
            // Example: _maxDistance 300 and a minimum of 150 give 0.5, which falls in the second
            // band with f = 0.17/0.33 ≈ 0.515, blending Orange (255,165,0) toward Yellow
            // (255,255,0) into (255,211,0).
            var clampv = Clamp(minDistance / _maxDistance, 0.0, 1.0);
            if (clampv < 0.33)
            {
                return InterpolateColor(Color.Red, Color.Orange, clampv/ 0.33);
            }
            else if (clampv < 0.66)
            {
                return InterpolateColor(Color.Orange, Color.Yellow, (clampv - 0.33) / 0.33);
            }
            else
            {
                // The last band is 0.34 wide so a ratio of 1 yields exactly Green.
                return InterpolateColor(Color.Yellow, Color.Green, (clampv - 0.66)/0.34);
            }
        }

        private double Clamp(double v, double min, double max)
        {
            if (v < min) return min;
            if (v > max) return max;
            return v;
        }

        private Color InterpolateColor(Color a, Color b, double f)
        {
            // Channels are truncated to int; the three-argument FromArgb gives full alpha.
            return Color.FromArgb(
                (int)(a.R + (b.R - a.R) * f),
                (int)(a.G + (b.G - a.G) * f),
                (int)(a.B + (b.B - a.B) * f));
        }

        private IGeometry CreateGeometry(Frame frame)
        {
            // X holds longitude and Y latitude; SRID 4326 marks WGS 84 degrees.
            var geometry = new NetTopologySuite.Geometries.Point(new NetTopologySuite.Geometries.CoordinateZ
                (
                    frame.Longitude,
                    frame.Latitude,
                    _units.ToMetric(frame.Altitude + AltitudeOffsetInMeter)
                ))
            { SRID = 4326 };

            return geometry;
        }

        internal static void Clear(IEditLayer editlayer)
        {
            // A null layer is ignored; otherwise every feature is deleted and the deletions
            // committed once.
            if (editlayer == null)
            {
                return;
            }

            foreach (var f in editlayer.FeatureCollection.Features)
            {
                editlayer.Delete(f);
            }

            editlayer.Commit();
        }

        internal void Fill(IEditLayer editlayer)
        {
            // Existing features stay, so call Clear first to replace them. Attributes are copied
            // from freshly built features, then a single commit saves them.
            foreach (var f in CreateFeatures())
            {
                var editFeature = editlayer.New(f.Geometry);
                editFeature.Attributes = f.Attributes;
                editlayer.SaveEditFeature(editFeature);
            }

            editlayer.Commit();
        }
    }
}
