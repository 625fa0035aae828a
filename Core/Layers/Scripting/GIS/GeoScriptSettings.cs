/*
 * Settings for GeoScript, adding the set operation that GeoScript reads in Init.
 */
using Core.Layers.Interfaces.IO;
using Core.Layers.IO.Scripts;

namespace Core.Layers.Scripting.GIS
{
    public class GeoScriptSettings : LayerScriptSettings, ILayerScriptSettings
    {
        public GeoScript.SetOperation Operation { get; set; }
    }
}
