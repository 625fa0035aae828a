/*
 * Defines a placeholder map layer that reports itself as not selectable and closed to new
 * features, and that throws NotSupportedException from its collection, attribute, visibility and
 * Invalidate members. It also defines a selected-feature wrapper that pairs a Feature with the
 * layer holding it.
 */
using Core.Layers.Interfaces;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ObneNex.Interfaces;
namespace Core.Views.OpenGL
{
    /// <summary>
    /// Any caller that reads AttributeDefinitions, FeatureCollection or Hidden, or calls
    /// Invalidate, gets a NotSupportedException. Only the constant properties and the event can be
    /// used.
    /// </summary>
    class GPSFrameCreatorLayer : ILayer
    {
        public event LayerChangedDelegate LayerChangedEvent;

        public bool FeaturesSelectable => false;

        public string Name => "GPSFrameCreatorLayer";

        public string GeometryFieldName => "GPSFrameCreatorLayer";

        public bool AcceptsNewFeatures => false;

        public List<KeyValuePair<string, Type>> AttributeDefinitions
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public Core.Layers.Interfaces.FeatureCollection FeatureCollection
        {
            get
            {
                throw new NotSupportedException();
            }
        }

        public void Invalidate()
        {
            throw new NotSupportedException();
        }

        public bool Hidden
        {
            get
            {
                throw new NotSupportedException();
            }
        }
    }
    class GPSFramesCreatorFeature : ISelectedFeature
    {
        Feature _feature;
        ILayer _layer;
        public GPSFramesCreatorFeature(Feature f, ILayer l)
        {
            _feature = f;
            _layer = l;
        }

        public ILayer ContainingLayer => _layer;

        public Feature Feature => _feature;

        /// <summary>
        /// Equality looks only at the wrapped Feature, compared with ==, and ignores the containing
        /// layer. A null argument throws when its Feature is read.
        /// </summary>
        public bool Equals(ISelectedFeature other)
        {
            return _feature == other.Feature;
        }
    }

}
