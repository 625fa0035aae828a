/*
 * Defines an empty internal class holding only a parameterless constructor.
 */
using NetTopologySuite.Features;
using GeoAPI.Geometries;

namespace Core.Utils.Gis
{
  class KMLReader
  {
    public KMLReader()
    {
    }
  }
}
