/*
 * Maps a drone export type to its writer. Only TYPHOON is handled, producing a
 * TyphoonDroneExporter. SupportedFormats lists that same single type, with JSON as its format.
 */
using System.Collections.Generic;
using Core.Layers.Interfaces.IO;
using Core.Layers.Interfaces;

namespace Core.Layers.IO.Writers
{
    public class DroneWriterFactory
    {
        public static IDroneWriter GetWriter(DroneExportTypes droneExportTypes, IDroneLayerIOSettings settings)
        {
            switch (droneExportTypes)
            {
                case DroneExportTypes.TYPHOON:
                    return new TyphoonDroneExporter(settings);
                // Any other export type yields null, so callers have to check the result before
                // using it.
                default:
                    return null;
            }
        }

        public static Dictionary<DroneExportTypes, DroneExportFormats> SupportedFormats()
        {
            var dict = new Dictionary<DroneExportTypes, DroneExportFormats>();

            dict.Add(DroneExportTypes.TYPHOON, DroneExportFormats.JSON);

            return dict;
        }
    }
}
