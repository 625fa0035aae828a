/*
 * Assembles a TransformationCollection for a conversion between two EPSG codes. The chain always
 * starts with CopyProjection and then adds any grid projections found through the settings. For RD
 * to WGS84, it stores an RD shadow before converting. For WGS84 to RD, it restores that shadow
 * before converting. Any other pair gets only the copy and grid steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Layers.Interfaces;

namespace Core.Utils.Gis.Projections
{
    public class ProjectionTransformProvider : IProjectionTransformProvider
    {
        public IProjectionTransform Get(EPSG from, EPSG to)
        {
            return Get(from, to, null);
        } 
        
        public IProjectionTransform Get(EPSG from, EPSG to, ILayerIOSettings settings)
        {
            var transforms = new TransformationCollection();
            transforms.Add(new CopyProjection());
            transforms.AddRange(GridProjection.Transforms(settings));
            
            if (from.Equals(EPSG.RD) && to.Equals(EPSG.WGS84))
            {
                transforms.Add(new ShadowProjection(ShadowProjection.ShadowType.COPY_GEOMETRY, EPSG_LIST.Entry[EPSG.RD]));
                transforms.Add(new RDtoWGS84());
            }

            if (from.Equals(EPSG.WGS84) && to.Equals(EPSG.RD))
            {
                transforms.Add(new ShadowProjection(ShadowProjection.ShadowType.RESET_FEATURE, EPSG_LIST.Entry[EPSG.RD]));
                transforms.Add(new WGS84toRD());
            }

            return transforms;
        }

        public EPSG Get(System.Collections.Generic.IEnumerable<global::NetTopologySuite.Features.Feature> features)
        {
            // The first feature that has a geometry decides the code; if there is none, the result
            // is UNKOWN.
            var someFeature = features.FirstOrDefault(x => x.Geometry != null);
            if (someFeature == null) return EPSG.UNKOWN;
            return EPSG_LIST.Entry[someFeature.Geometry.SRID];
        }

    } 
}
