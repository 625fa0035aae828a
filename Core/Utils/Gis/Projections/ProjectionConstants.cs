/*
 * Attribute names for a feature's stored geometry copy and for its edited flag, as
 * ShadowProjection uses them.
 */
namespace Core.Utils.Gis.Projections
{
    public class ProjectionConstants
    {
        public ProjectionConstants() { }


        public static string SHADOW_ATTRIBUTE = "TELVIREN_DB_SHADOW_GEOMETRY";
        public static string GEOM_DIRTY_ATTRIBUTE = "TELVIREN_DB_GEOMETRY_DIRTY";
        
    }
}
