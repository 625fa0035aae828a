/*
 * Maps a layer to a LayerType, first by fixed layer names and then by its runtime type, returning
 * the first match. Name checks win over type checks, so an annotation layer named "cursor layer"
 * resolves as CURSORLAYER. Any layer matched by none of them is UNKNOWN.
 */
using Core.Layers.Interfaces;

namespace Core.Layers.Types
{
    public class LayerResolver : ILayerResolver
    {
        public LayerType Resolve(ILayer layer)
        {
            // Both the name and a TravelPath instance resolve to TRAVELPATH.
            if (layer.Name.Equals("Camera Pose Path"))
            {
                return LayerType.TRAVELPATH;
            }
            // Two spellings of the project layer name, with and without a space, map to the same
            // type.
            if (layer.Name.Equals("Telviren Project") || layer.Name.Equals("TelvirenProject"))
            {
                return LayerType.HORUSPROJECT;
            }
            if(layer.Name.Equals("cursor layer"))
            {
                return LayerType.CURSORLAYER;
            }
            // A name prefix identifies raster layers, whatever their class.
            if (layer.Name.StartsWith("GEOTIFF::"))
            {
                return LayerType.RASTERLAYER;
            }
            
            if (layer is NClickLayer)
            {
                return LayerType.NCLICKLAYER;
            }

            if (layer is MeasurementLayer)
            {
                return LayerType.MEASUREMENTLAYER;
            }
            
            if (layer is AnnotationLayer)
            {
                return LayerType.ANNOTATIONLAYER;
            }
            if (layer is TravelPath)
            {
                return LayerType.TRAVELPATH;
            }
            if (layer is SimplyfiedTravelPath)
            {
                return LayerType.SIMPLIFIEDTRAVELPATH;
            }

            // Placed before the Surface, OrthoNormalization and FlightPath checks, so a layer that
            // also implements IProviderLayer resolves as PROVIDERLAYER.
            if (layer is IProviderLayer)
            {
                return LayerType.PROVIDERLAYER;
            }

            if (layer is SurfaceLayer)
            {
                return LayerType.SURFACELAYER;
            }

            if (layer is OrthoNormalizationLayer)
            {
                return LayerType.ORTHONORMALIZATIONLAYER;
            }

            if (layer is FlightPathLayer)
            {
                return LayerType.FLIGHTPATHLAYER;
            }

            return LayerType.UNKNOWN;
        }
    }
}
