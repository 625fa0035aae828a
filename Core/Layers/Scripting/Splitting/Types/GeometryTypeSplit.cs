/*
 * Groups a layer's features by geometry type name and counts each group. Filter then builds a
 * GeometryTypeFilter for a chosen name. The split is offered for attributes declared as IGeometry,
 * but grouping reads each feature's own Geometry rather than the attribute value.
 */
using System;
using System.Collections.Generic;
using Core.Layers.Interfaces;
using NetTopologySuite.Geometries;
using GeoAPI.Geometries;
using Core.Layers.Interfaces.IO;

namespace Core.Layers.Scripting.Splitting.Types
{
    public class GeometryTypeSplit : ISplitType
    {
        private string _attribute = null;
        private Dictionary<string, int> _layers;
        public Type Supports
        {
            get { return typeof(IGeometry); }
        }

        public Dictionary<string, int> NewLayersNames(ILayer layer, string attribute)
        {
            this._attribute = attribute;


            _layers = new Dictionary<string, int>();
            foreach (var feature in layer.FeatureCollection.Features)
            {
                try
                {
                    // A feature with a null geometry throws and is left out. Example: two points
                    // and one polygon give {Point: 2, Polygon: 1}.
                    if (!_layers.ContainsKey(feature.Geometry.GeometryType))
                        _layers.Add(feature.Geometry.GeometryType, 0);

                    _layers[feature.Geometry.GeometryType]++;
                    
                } catch (Exception) {
                }
            }
            return _layers;
        }

        public IFeatureFilter Filter(string id)
        {
            return new GeometryTypeFilter(id);
        }

        public string Name
        {
            get
            {
                return "Split Geom Type.";
            }
        }

        public void Initial(ILayer layer, string attribute)
        {
        }
    }

}
