using System;
using System.Collections.Generic;
using Core.Layers.Interfaces;
using NetTopologySuite.Features;

namespace Core.Utils.Gis.Projections
{
    /// <summary>
    /// A projection step that adds no attributes and holds nothing to release.
    /// </summary>
    public abstract class BaseProjection : IProjectionTransform
    {
        public virtual IEnumerable<KeyValuePair<string, Type>> AddedAttributeDefinitions
        {
            get { yield break; }
        }

        public abstract IEnumerable<Feature> Transform(IEnumerable<Feature> features);

        public virtual void Dispose()
        {
        }
    }
}
