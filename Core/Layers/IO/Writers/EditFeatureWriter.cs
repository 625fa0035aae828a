/*
 * Writes features into an IEditLayer. For each source feature it creates a new edit feature from
 * the geometry, copies the attributes and saves the feature. The layer is committed only when the
 * writer is disposed. Under HOMOGENEOUS, the default, only attributes the layer already defines
 * are copied; under ALL every attribute is copied. EditFeatureFilterWriter runs the features
 * through an IFeatureFilter before the same write.
 */
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Utils.Gis.Projections;
using NetTopologySuite.Features;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Layers.IO.Writers
{
    public class EditFeatureWriter : IFeatureWriter
    {
        public enum MergeType
        {
            ALL,
            HOMOGENEOUS,
        }

        public IEditLayer _editLayer;
        private MergeType _mergeType = MergeType.HOMOGENEOUS;
        private EPSG _epsg = EPSG.WGS84;

        public IEditLayer Layer
        {
            get { return _editLayer; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="layer"></param>
        public EditFeatureWriter(IEditLayer layer)
        {
            if (layer == null)
            {
                // The layer is rejected here because ToString, Write, Dispose and Epsg all
                // dereference it without checks.
                throw new ArgumentNullException("layer");
            }

            _editLayer = layer;
        }

        public override string ToString()
        {
            return _editLayer.Name.ToString();
        }


        public void SetMergeType(MergeType type)
        {
            _mergeType = type;
        }

        public virtual void Write(IEnumerable<Feature> features)
        {
            // This is a deferred query, so each Contains below re-enumerates the layer's current
            // attribute definitions.
            IEnumerable<string> bus = _editLayer.AttributeDefinitions.Select(x=> x.Key);
            foreach (var feature in features)
            {
                IEditFeature f = _editLayer.New(feature.Geometry);
              
                // When the layer returns no feature for a geometry, that source feature is skipped
                // without error.
                if (f != null)
                {
                    foreach (var n in feature.Attributes.GetNames())
                    {
                        switch (_mergeType)
                        {
                            case MergeType.HOMOGENEOUS:
                                // For example, if the layer defines {name} and the feature has
                                // {name, height}, only name is copied. Under ALL both are copied.
                                if (!bus.Contains(n))
                                {
                                    // This continue applies to the foreach, so it moves on to the
                                    // next attribute name.
                                    continue;
                                }
                                f.Attributes.AddAttribute(n, feature.Attributes[n]);
                                break;
                            default:
                                f.Attributes.AddAttribute(n, feature.Attributes[n]);
                                break;
                        }
                       
                    }

                    // Each feature is saved on its own, but nothing is committed until Dispose.
                    f.Save();
                }
            }
        }

        public void Dispose()
        {
            _editLayer.Commit();
        }

        public EPSG Epsg
        {
            get
            {
                if (_epsg == EPSG.UNKOWN)
                {
                    ProjectionTransformProvider prov = new ProjectionTransformProvider();
                    _epsg = prov.Get(_editLayer.FeatureCollection.Features);
                }

                return _epsg;
            }
        }

        /// <summary>
        /// This does nothing, because the target's definitions come from the layer itself.
        /// </summary>
        public void MergeAttributeDefinitions(IEnumerable<KeyValuePair<string, Type>> attributeDefinitions)
        {
        }
    }

    public class EditFeatureFilterWriter : EditFeatureWriter
    {
        private IFeatureFilter _filter;

        public EditFeatureFilterWriter(IEditLayer layer, IFeatureFilter filter) : base(layer)
        {
            _filter = filter;
        }

        public override void Write(IEnumerable<Feature> features)
        {
            // Only the features that the filter passes reach the base write. The filter runs
            // lazily as base.Write enumerates them.
            base.Write(_filter.Filter(features));
        }
    }
}
