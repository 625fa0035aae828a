/*
 * Reads shape files through the FDO-based reader unchanged and adds no behavior of its own.
 */
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;

namespace Core.Layers.IO.Readers
{
    public class ShapeReader : OSGeoReader, IFeatureReader
    {
        public ShapeReader(ILayerIOSettings settings)
            : base(settings)
        {
        }
    }
}
