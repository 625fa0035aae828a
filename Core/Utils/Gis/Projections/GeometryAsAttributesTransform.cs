/*
 * Writes the centroid of each feature's geometry into that feature's own attributes as X and Y,
 * plus Z when the centroid has one, and returns the same features. The names it writes are
 * recorded in _addedAttributes. That record keeps growing across calls, and
 * AddedAttributeDefinitions reports it.
 */
using System;
using System.Collections.Generic;
using Core.Layers.Interfaces;
using GeoAPI.Geometries;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;

namespace Core.Utils.Gis.Projections
{
    public class GeometryAsAttributesTransform : IFeatureTransform
    {

        #region IProjectionTransform Members

        /// <summary>
        /// Keyed by attribute name, so writing the same name for many features keeps a single
        /// entry.
        /// </summary>
        private readonly Dictionary<string, Type> _addedAttributes = new Dictionary<string, Type>();

        public IEnumerable<KeyValuePair<string, Type>> AddedAttributeDefinitions
        {
            get { return _addedAttributes; }
        }
        public IEnumerable<Feature> Transform(IEnumerable<Feature> features)
        {
            foreach (Feature feature in features)
            {
                // A feature without geometry gets no attributes.
                if (feature.Geometry != null)
                {
                    var centroid = feature.Geometry.Centroid;
                    SetAttribute(feature, "X", centroid.X);
                    SetAttribute(feature, "Y", centroid.Y);
                    _addedAttributes["X"] = typeof(double);
                    _addedAttributes["Y"] = typeof(double);
                    // The centroid of a 2D geometry has a NaN Z, so Z is neither written nor
                    // recorded.
                    if (!Double.IsNaN(centroid.Z))
                    {
                        SetAttribute(feature, "Z", centroid.Z);
                        _addedAttributes["Z"] = typeof(double);
                    }
                }
            }
            return features;
        }

        private void SetAttribute(Feature feature, string attribute, double value)
        {
            feature.Attributes.AddAttribute(attribute, value);
        }
        #endregion

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
