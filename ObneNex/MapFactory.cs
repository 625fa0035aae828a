/*
 * Builds the map for dependency injection. CreateMap first offers a MapPointControl when a name
 * search of installed programs finds a program of major version 17 or higher and the user agrees.
 * Otherwise it resolves a SharpMapControl from the kernel. Either map gets Init before it is
 * returned, and the splash screen reports the search.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using BaseApplication;
using Core.Maps.MapPoint;
using Core.Maps.SMap;
using Core.Utils.InstalledPrograms;
using ObneNex.Interfaces;
using Ninject;
using Ninject.Activation;

namespace ObneNex
{
    class MapFactory
    {
        public static IMap CreateMap(IContext context)
        {
            Splash splash = (Splash)context.Kernel.GetService(typeof(Splash));
            InstalledPrograms installedPrograms = InstalledPrograms.Instance();
            List<string> mapPoint = installedPrograms.Search("MapPoint");

            IMap map = CheckForMapPoint(splash, installedPrograms, mapPoint);
            
            if (map == null)
            {
                map = context.Kernel.Get<SharpMapControl>();
            }

            map.Init();

            return map;
        }

        private static IMap CheckForMapPoint(Splash splash, InstalledPrograms installedPrograms, List<string> mapPoint)
        {
            splash.ProgressChanged("Looking for mappoint");

            IMap map = null;
            if (mapPoint != null && mapPoint.Count > 0)
            {
                // Only the first match is checked; its major version string is parsed as an
                // integer, so "17" gives 17 and passes.
                int version = int.Parse(installedPrograms.VersionMajor(mapPoint[0]));
                if (version >= 17)
                {
                    DialogResult result = MessageBoxEx.Show("Obnenex detected Mappoint on your system, do u want to use mappoint?",
                            "Use mappoint?",
                            MessageBoxButtons.YesNo, 8000);
                    
                    // Any answer other than Yes leaves the map null, so CreateMap falls back to
                    // the kernel's map.
                    if (result == DialogResult.Yes)
                    {
                        // A failure to create the control is written to the console and also
                        // leaves the map null.
                        try
                        {
                            map = new MapPointControl();
                        }
                        catch (System.Exception ex)
                        {
                            System.Console.WriteLine("exception while looking for mappoint:" + ex.ToString(), ex);
                        }
                    }
                }
                else
                {
                    System.Windows.Forms.MessageBox.Show("MapPoint version mismatch " + version + " < 17");
                }
            }

            return map;
        }
    }
}
