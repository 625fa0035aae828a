/*
 * Runs the transforms in the order they were added, each one on the list the previous one
 * returned.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Layers.Interfaces;
using NetTopologySuite.Features;

namespace Core.Utils.Gis.Projections
{
    public class TransformationCollection : BaseProjection
    {
        private List<IProjectionTransform> _transformations = new List<IProjectionTransform>();
       

        public void Add(IProjectionTransform transform)
        {
            _transformations.Add(transform);
        }

        public void AddRange(IEnumerable<IProjectionTransform> transforms)
        {
            _transformations.AddRange(transforms);
        }

        public override IEnumerable<Feature> Transform(IEnumerable<Feature> features)
        {
            // An empty collection returns the input as a new list.
            List<Feature> list = features.ToList();
            foreach (IProjectionTransform t in _transformations) { 
                // ToList makes each step finish before the next one starts; a step that returns
                // null makes this call throw.
                list = t.Transform(list).ToList();
            }

            return list;
        }
    }
}
