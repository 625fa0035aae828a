/*
 * Keeps a copy of each feature's geometry so that an RD to WGS84 to RD round trip can hand back
 * the stored geometry instead of a converted one. Copy stores a geometry copy under
 * SHADOW_ATTRIBUTE, replacing any earlier one. Reset puts that copy back as the geometry when the
 * feature's dirty flag is false and the copy has the expected SRID. The ShadowType given to the
 * constructor selects which of the two Transform runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Layers.Interfaces;
using GeoAPI.Geometries;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
namespace Core.Utils.Gis.Projections
{
    /// <summary>
    /// Will copy the shadow of the feature
    /// </summary>
    public class ShadowProjection : BaseProjection 
    {
        public enum ShadowType
        {
            COPY_GEOMETRY,
            RESET_FEATURE
        }
        
        ShadowType _type;
        int _srid;

        public ShadowProjection(ShadowType type, int SRID)
        {
            _type = type;
            // _srid is the SRID a stored copy must carry for Reset to use it.
            _srid = SRID;
        }

        public override IEnumerable<Feature> Transform(IEnumerable<Feature> features)
        {
            switch (_type) {
                case ShadowType.COPY_GEOMETRY: return Copy(features);
                case ShadowType.RESET_FEATURE: return Reset(features);
                default: return null;
            }
        }

        public IEnumerable<Feature> Copy(IEnumerable<Feature> features)
        {
            // The list holds the caller's feature objects, which are changed in place and then
            // returned.
            var list = features.ToList();

            foreach (Feature f in list)
            {
                // A feature without geometry has no shadow.
                if (f.Geometry == null)
                    continue;
                // A shadow left by an earlier conversion is replaced by the current geometry.
                if (f.Attributes.Exists(ProjectionConstants.SHADOW_ATTRIBUTE))
                    f.Attributes[ProjectionConstants.SHADOW_ATTRIBUTE] = f.Geometry.Copy();
                else
                    f.Attributes.AddAttribute(ProjectionConstants.SHADOW_ATTRIBUTE, f.Geometry.Copy());
            }

            return list;
        }

        public IEnumerable<Feature> Reset(IEnumerable<Feature> features)
        {
            var list = features.ToList();
            
            foreach (Feature f in list)
            {
                var attributes = f.Attributes.GetNames();
                // Both attributes must exist, so without a dirty flag nothing is restored, and a
                // true flag keeps the current, edited geometry. The flag must hold a bool or the
                // cast throws.
                if (attributes.Contains(ProjectionConstants.SHADOW_ATTRIBUTE) &&
                    attributes.Contains(ProjectionConstants.GEOM_DIRTY_ATTRIBUTE) &&
                    //attributes contain GEOMETRY attribute and not a dirty attribute, so use the copy
                    !((bool)f.Attributes[ProjectionConstants.GEOM_DIRTY_ATTRIBUTE]))
                {
                    IGeometry geom = (IGeometry)f.Attributes[ProjectionConstants.SHADOW_ATTRIBUTE];
                    if (geom.SRID == _srid)
                    {
                        // Copying again leaves the stored shadow intact for a later round trip.
                        f.Geometry = (IGeometry) geom.Copy();
                    }
                }
            }
           
            return list;
        }
    }
}
