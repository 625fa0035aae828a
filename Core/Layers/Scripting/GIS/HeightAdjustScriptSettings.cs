/*
 * Settings created by HeightAdjustScriptFactory.CreateSettings, carrying an Offset value and a
 * Naive flag on top of the base layer-script settings.
 */
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Layers.IO.Readers;
using Core.Layers.IO.Scripts;
using Core.Layers.IO.Writers;
using GeoAPI.Geometries;
using GeoAPI.Operation.Buffer;
using NetTopologySuite.Features;
using NetTopologySuite.IO;
using NetTopologySuite.Geometries;
using NetTopologySuite.Operation;
using NetTopologySuite.Operation.Linemerge;
using NetTopologySuite.Operation.Union;
using NetTopologySuite.Operation.Polygonize;


namespace Core.Layers.Scripting.GIS
{
    public class HeightAdjustScriptSettings : LayerScriptSettings
    {
        public double Offset { get; set; }
        public bool Naive { get; set; }

    }



}
