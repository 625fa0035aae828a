/*
 * Singleton that gathers every exported ILayerScriptFactory into _scripts through MEF and exposes
 * them as ScriptFactories. The private constructor runs ImportScipts2 on first access to Instance.
 * That method builds a catalog from the script factory types compiled into this assembly. It adds
 * each file in the application base directory whose name ends in "Layers.IO.dll" or
 * "Layers.Scripting.dll". Each plugin file is first composed alone in a throwaway container, and a
 * file whose composition throws is logged to the console and left out, so one broken plugin does
 * not block the others. Errors from the final composition are logged as well, which can leave the
 * factory list empty or partial.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using ObneNex.Interfaces;

namespace Core.Layers.IO.Scripts
{
    public class LayerScriptManager : ILayerScriptManager
    {
        private static LayerScriptManager instance;

        public static LayerScriptManager Instance
        {
            get
            {
                // The instance is created lazily, so the first caller of Instance pays for the
                // whole directory scan and composition.
                if (instance == null)
                {
                    instance = new LayerScriptManager();
                }

                return instance;
            }
        }

        [ImportMany(typeof(ILayerScriptFactory))]
        private List<ILayerScriptFactory> _scripts = new List<ILayerScriptFactory>();

        private LayerScriptManager()
        {
            ImportScipts2();
        }

        private void ImportScipts()
        {
            var catalog = new AggregateCatalog();

            catalog.Catalogs.Add(new DirectoryCatalog(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)));

            var container = new CompositionContainer(catalog);
            container.ComposeParts(this);
        }

        public IEnumerable<ILayerScriptFactory> ScriptFactories
        {
            get { return _scripts.AsEnumerable(); }
        }


        /// <summary>
        /// Composes the ILayerScriptFactory exports of this assembly and of the plugin assemblies in
        /// the base directory into _scripts.
        /// </summary>
        private void ImportScipts2()
        {
            var aggregateCatalog = new System.ComponentModel.Composition.Hosting.AggregateCatalog();
            // The program's own scripts are compiled into this assembly.
            aggregateCatalog.Catalogs.Add(new TypeCatalog(LoadableTypes(GetType().Assembly).Where(IsScriptFactory)));

            // The application's base directory is searched, not the folder this assembly was
            // loaded from.
            var path = AppDomain.CurrentDomain.BaseDirectory;

            foreach (var file in Directory.GetFiles(path))
            {
                // EndsWith matches on the suffix only. For example, "Core.Layers.IO.dll" and
                // "MyLayers.Scripting.dll" are both picked up. Other DLLs in the folder are
                // ignored.
                if ((file.EndsWith("Layers.IO.dll") || file.EndsWith("Layers.Scripting.dll")))
                {
                    AggregateCatalog testCatalog = new AggregateCatalog();

                    try
                    {
                        // A failure here or in the trial composition below jumps to a catch block
                        // before the file reaches aggregateCatalog.
                        testCatalog.Catalogs.Add(new System.ComponentModel.Composition.Hosting.AssemblyCatalog(file));
                             CompositionContainer testContainer = new CompositionContainer(testCatalog);
                        // The trial composition forces the assembly's types and parts to load, so
                        // a load failure shows up for this one file instead of in the final
                        // container.
                        testContainer.ComposeParts(this);
                        testContainer.Dispose();

                        // This line runs only when the trial succeeded. A fresh AssemblyCatalog is
                        // created because the first one belongs to the trial catalog of the
                        // disposed container.
                        aggregateCatalog.Catalogs.Add(new System.ComponentModel.Composition.Hosting.AssemblyCatalog(file));
                    }
                    catch (System.Reflection.ReflectionTypeLoadException ex)
                    {
                        Console.WriteLine("ReflectionTypeLoadException while trying to add "+file.ToString() +" : " + ex.Message+"\r\n"+ex.StackTrace);
                        foreach (var lx in ex.LoaderExceptions)
                        {
                            Console.WriteLine("   loader exception: " +lx.Message+"\r\n" + lx.StackTrace);
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine("Exception while trying to add "+file.ToString() +" : "  + ex.Message+"\r\n"+ex.StackTrace);
                    }
                }
            }

                     // The final container covers this assembly's factory types plus every plugin
                     // file that passed its trial.
                     CompositionContainer importContainer = new CompositionContainer(aggregateCatalog);
            try
            {
                // Only the three exception types below are swallowed. Any other exception leaves
                // the constructor, and with it the Instance getter.
                importContainer.ComposeParts(this);
            }
            catch (System.ComponentModel.Composition.CompositionException cex)
            {
                Console.WriteLine("error at composing parts: " + cex.Message + "\r\n" + cex.StackTrace);
            }
            catch (System.ComponentModel.Composition.CompositionContractMismatchException cmex)
            {
                Console.WriteLine("contract missmatch: " + cmex.Message + "\r\n" + cmex.StackTrace);
            }
            catch (System.Reflection.ReflectionTypeLoadException rex)
            {
                Console.WriteLine("type load exception: " + rex.Message + "\r\n" + rex.StackTrace);
                foreach (var lx in rex.LoaderExceptions)
                {
                    Console.WriteLine("   loader exception: " + lx.Message + "\r\n" + lx.StackTrace);
                }
            }
        }

        /// <summary>
        /// A type that can't be loaded (a field or base from a library missing on this platform,
        /// such as WIC under Mono) is no script, and no longer ends the scan of its assembly; only
        /// the script factories are handed to the catalog, which reads every member of a type.
        /// </summary>
        private static IEnumerable<Type> LoadableTypes(System.Reflection.Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException ex)
            {
                // Types holds null at the position of each type that failed to load; those are
                // dropped and the rest are kept.
                return ex.Types.Where(t => t != null);
            }
        }

        private static bool IsScriptFactory(Type type)
        {
            try
            {
                // IsAssignableFrom can throw when resolving the type's hierarchy needs an assembly
                // that is not present. Such a type is treated as not a factory.
                return typeof(ILayerScriptFactory).IsAssignableFrom(type);
            }
            catch (TypeLoadException)
            {
                return false;
            }
        }
    }
}
