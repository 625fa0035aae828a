/*
 * Holds overlay features, either empty or seeded from a given list, and takes naming, locking and
 * attribute-definition rebuilding from AbstractLayer.
 */
using System.Collections.Generic;
using GeoAPI.CoordinateSystems;
using GeoAPI.CoordinateSystems.Transformations;
using GeoAPI.Geometries;

using NetTopologySuite.Features;
using NetTopologySuite.Geometries;

using SharpMap;
using SharpMap.Layers;
using SharpMap.Styles;

namespace Core.Layers.GenericOverlay
{
    public class GeometryLayer : AbstractLayer
    {
        public GeometryLayer( string name ) : base(name) {}

        public GeometryLayer(string name, List<Feature> features): base(name) 
        {
	        // Attribute definitions stay null after this assignment until Invalidate or
	        // ForceRebuildAttributeDefinitions rebuilds them from these features.
	        _featureCollection.Features = features;
		}
    }
}
