/*
 * Named script that turns one feature into a list of features.
 */
using NetTopologySuite.Features;
using System.Collections.Generic;


namespace Core.Layers.Scripting.GIS
{
    public interface IGeometryScripType
    {
        string Name { get; }

        List<Feature> Transform(Feature feat);
    }
}
