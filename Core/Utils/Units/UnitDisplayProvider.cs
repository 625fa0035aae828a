/*
 * Picks the display from the "units" app setting and returns a new instance on each call.
 */
using Core.Utils.Interfaces;
using System.Configuration;
using System;

namespace Core.Utils.Units
{
    public static class UnitDisplayProvider { 

        public static IUnitDisplay Default()
        {
            try
            {
                // Only the exact value "imperial" selects feet. A missing key makes Equals throw,
                // which is caught, so that case and any other value fall through to metres.
                if (ConfigurationSettings.AppSettings["units"].Equals("imperial"))
                {
                    return Imperial();
                }
            }
            catch (Exception) { }

            return Metric();
        }


        public static IUnitDisplay Metric(){
            return new MetricDisplay();
        }

        public static IUnitDisplay Imperial() { 
            return new ImperialDisplay();
        }

    }

}
