/*
 * Callback type mapping one x, y, z point to three ref outputs.
 */
namespace Core.Utils.Gis
{
    public delegate void ProjectionTransformDelegate(double x, double y, double z, ref double xout, ref double yout, ref double zout);
}
