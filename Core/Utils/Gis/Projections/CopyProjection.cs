/*
 * Produces a new list of new features, one per input, each with a copy of the geometry and a fresh
 * attribute table holding the same attribute values, so the transforms that run after it change
 * these features and not the caller's.
 */
using System;
using System.Collections.Generic;
using Core.Layers.Interfaces;
using GeoAPI.Geometries;
using Telviren.SDK.Data.Types;
using NetTopologySuite.Features;

namespace Core.Utils.Gis.Projections
{
    public class CopyProjection : IProjectionTransform
    {
        public IEnumerable<KeyValuePair<string, Type>> AddedAttributeDefinitions
        {
            get
            {
                // CopyProjection adds no attribute definitions.
                yield break;
            }
        }

        public IEnumerable<Feature> Transform(IEnumerable<Feature> features)
        {
            List<Feature> clones = new List<Feature>();
            foreach (Feature feature in features)
            {
                // A feature without geometry keeps a null geometry instead of throwing.
                IGeometry geom = (IGeometry)feature.Geometry?.Copy();
                IAttributesTable table = CloneAttributes(feature.Attributes);
                clones.Add(new Feature(geom, table));
            }
            
            return clones;
        }

        private IAttributesTable CloneAttributes(IAttributesTable table)
        {
            // A null table stays null in the copy.
            if (table == null)
                return null;

            IAttributesTable newTable = new AttributesTable();
            foreach (var name in table.GetNames())
            {
                newTable.AddAttribute(name, table[name]);
            }
            return newTable;
        }

        #region IDisposable Members

        public void Dispose()
        {
        }

        #endregion
    }
}
