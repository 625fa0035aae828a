/*
 * Runs as a layer script that is its own writer. The reader built from the settings' additional
 * layers streams the source features into Write, which only keeps them. Dispose then rewrites the
 * main layer in one pass, so it must come after all Write calls. Each main-layer feature gets one
 * Z for all of its coordinates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Layers.IO.Readers;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using NetTopologySuite.Geometries.Utilities;

namespace Core.Layers.Scripting.GIS
{
    /// <summary>
    /// Sets the height (Z) of every coordinate of the main layer's features from the source
    /// layer, plus Offset: the nearest source feature's Z, or with Naive the mean Z of all source
    /// features.
    /// </summary>
    public class HeightAdjustScript : ILayerScript
    {
        private readonly HeightAdjustScriptSettings _settings;
        private readonly List<Feature> _sources = new List<Feature>();

        public ILayerScriptSettings Settings { get { return _settings; } }

        public IFeatureReader Reader { get; private set; }

        public IFeatureWriter Writer { get; private set; }

        public System.ComponentModel.ProgressChangedEventHandler ProgressChanged { get; set; }

        public EventHandler ScriptCompleted { get; set; }

        public EPSG Epsg { get { return EPSG.UNKOWN; } }

        public HeightAdjustScript(ILayerScriptSettings settings)
        {
            _settings = (HeightAdjustScriptSettings)settings;
            Writer = this;
            Reader = ReaderProvider.Get(settings.AdditionalLayers.Select(x => x.Value));
        }

        /// <summary>
        /// Collects the source features; the main layer is changed on Dispose.
        /// </summary>
        public void Write(IEnumerable<Feature> features)
        {
            // Only features with a geometry whose first coordinate has a Z are kept, so NaN
            // heights never enter the mean or the nearest choice.
            _sources.AddRange(features.Where(x => x.Geometry != null && !double.IsNaN(x.Geometry.Coordinate.Z)));
        }

        public void MergeAttributeDefinitions(IEnumerable<KeyValuePair<string, Type>> attributeDefinitions)
        {
        }

        public void Dispose()
        {
            var layer = (IEditLayer)_settings.MainLayer;
            // With no sources the main layer is left untouched, but ScriptCompleted is still
            // raised.
            if (_sources.Count > 0)
            {
                var mean = _sources.Average(x => x.Geometry.Coordinate.Z);
                foreach (var feature in layer.FeatureCollection.Features.Where(x => x.Geometry != null))
                {
                    // Example: sources with Z 10 and 20 and Offset 1.5 give every feature 16.5
                    // with Naive; otherwise a feature nearest the Z 20 source gets 21.5. Ties go
                    // to the source written first, since OrderBy keeps the original order.
                    var z = _settings.Naive ? mean : _sources.OrderBy(x => x.Geometry.Distance(feature.Geometry)).First().Geometry.Coordinate.Z;
                    feature.Geometry = new GeometryEditor(feature.Geometry.Factory).Edit(feature.Geometry, new HeightOperation(z + _settings.Offset));
                }
                // Redraws the layer after its geometries were replaced.
                layer.Invalidate();
            }
            if (ScriptCompleted != null) ScriptCompleted(this, EventArgs.Empty);
        }

        public override string ToString()
        {
            return "Height adjustment [" + _settings.Offset + "]";
        }

        /// <summary>
        /// Gives every coordinate the same height.
        /// </summary>
        private class HeightOperation : GeometryEditor.CoordinateOperation
        {
            private readonly double _z;

            public HeightOperation(double z)
            {
                _z = z;
            }

            /// <summary>
            /// Keeps X and Y and sets every coordinate's Z, turning 2D coordinates into
            /// CoordinateZ.
            /// </summary>
            public override Coordinate[] Edit(Coordinate[] coordinates, Geometry geometry)
            {
                return coordinates.Select(c => (Coordinate)new CoordinateZ(c.X, c.Y, _z)).ToArray();
            }
        }
    }
}
