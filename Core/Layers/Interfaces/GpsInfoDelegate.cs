/*
 * Callback signature for GPS updates, each delivered as a single feature.
 */
using NetTopologySuite.Features;

namespace Core.Layers.Interfaces
{
    public delegate void GpsInfoDelegate(Feature info);
}
