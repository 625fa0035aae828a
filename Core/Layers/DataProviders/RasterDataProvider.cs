/*
 * Exposes GeoTIFF rasters as a read-only layer source: each raster file becomes one feature whose
 * attributes hold the file's full path and a no-data color, with a placeholder point at (0, 0) as
 * its geometry. Features come either ready-made from the caller or from IO settings. From
 * settings, Add is called for one file, or for every file in the same folder that shares its
 * extension. Refresh hands the collected list to the layer, and the provider reports one schema
 * and one feature class named after itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using NetTopologySuite.Features;
using Constants = Core.Layers.Interfaces.IO.Constants;

namespace Core.Layers.DataProviders
{
    /// <summary>
    /// this class defines a data provider for raster/geotiffs
    /// </summary>
    public class RasterDataProvider : ILayerDataProvider, IDisposable, IHasAttributeDefinitions
    {
        /// <summary>
        /// Filled by Add, or replaced wholesale by the list passed to the three-argument
        /// constructor; Refresh passes this same list to the layer.
        /// </summary>
        private List<Feature> _features = new List<Feature>();

        public List<KeyValuePair<string, Type>> AttributeDefinitions
        {
            get { return _attrbs; }
        }


        /// <summary>
        /// Keys match the attribute names Add writes, so GetPropertiesForFeatureClass reports
        /// exactly the attributes each added feature carries.
        /// </summary>
        private List<KeyValuePair<string, Type>> _attrbs = new List<KeyValuePair<string, Type>>()
        {
            new KeyValuePair<string, Type>("GeoTiff", typeof(string)),
            new KeyValuePair<string, Type>("NoData", typeof(System.Drawing.Color))
        };

        public virtual string Name { get; set; }

        EventHandler _cc;
        public void Dispose() { }

        public virtual string Projection
        {
            get;
            set;
        }

        /// <summary>
        /// Features are fixed at construction, so the layer is told not to accept new ones.
        /// </summary>
        public bool AcceptsNewFeatures { get { return false; } }

        public IEnumerable<string> GetPropertiesForFeatureClass(string featureSchema, string className)
        {
            return _attrbs.Select(x => x.Key);
        }

        /// <summary>
        /// instanciates a class from the provided raster data source
        /// </summary>
        public RasterDataProvider(string name, string projection, List<Feature> features)
        {
            Name = name;
            Projection = projection;
            _features = features;
        }

        /// <summary>
        /// instanciates a raster provider from a geotiff file
        /// </summary>

        public RasterDataProvider(ILayerIOSettings settings)
        {
            // A missing option, an unreadable no-data color or a failure listing the files reaches
            // the caller, rather than an empty layer.
            try
            {
                Name = "GEOTIFF";
                var path = settings.Options[Constants.ConnectionString];
                // Parsed as an HTML color, e.g. "#000000" gives black; the same Color is stored on
                // every feature added below.
                var noData = System.Drawing.ColorTranslator.FromHtml(settings.Options["no data color"]);
                // Only the exact string "yes" enables folder mode; any other value loads just the
                // single file.
                var all = (settings.Options["include all files"] == "yes");

                // A path that does not exist is not an error: the provider keeps Name "GEOTIFF"
                // and has no features.
                if (File.Exists(path))
                {
                    var fi = new FileInfo(path);
                    if (all)
                    {
                        Name = "GEOTIFF::" + fi.Directory.FullName;
                        // The pattern is built from the chosen file's extension, e.g. maps\a.tif
                        // gives "*.tif" searched in maps, so the chosen file is itself among the
                        // results.
                        var files = Directory.GetFiles(fi.Directory.FullName, "*" + fi.Extension);
                        foreach (var f in files)
                        {
                            Add(new FileInfo(f), noData);
                        }
                    }
                    else
                    {
                        Name = "GEOTIFF::" + fi.FullName;
                        Add(fi, noData);
                    }
                }
            }
            catch (Exception ex)
            {
                // Wrapping keeps the original exception as InnerException while prefixing its
                // message with the layer type.
                throw new ArgumentException("GEOTIFF layer settings: " + ex.Message, ex);
            }
        }

        private void Add(FileInfo f, Color noData)
        {
            var tab = new AttributesTable();
            tab.AddAttribute("GeoTiff", f.FullName);
            tab.AddAttribute("NoData", noData);
            // The geometry does not describe the raster; only the attributes identify which file
            // and no-data color the feature stands for.
            _features.Add(new Feature(new NetTopologySuite.Geometries.Point(0, 0), tab));
        }

        public IEnumerable<string> FeatureSchemas
        {
            get { return new List<string>() { "Default" }; }
        }

        public IEnumerable<string> GetFeatureClasses(string featureSchema)
        {
            return new List<string>() { Name };
        }

        public void SetFeatureClass(string schema, string featureClass)
        {
            return;
        }

        public event EventHandler ConfigurationChanged
        {
            add
            {
                // Lock-free subscribe: combine with the delegate last read and publish only if _cc
                // still holds it; if another thread changed it meanwhile, CompareExchange returns
                // the newer value and the loop retries from there.
                var handler = _cc;
                EventHandler initialHandler;
                do
                {
                    initialHandler = handler;
                    var newEvent = (EventHandler)Delegate.Combine(initialHandler, value);
                    handler = Interlocked.CompareExchange(ref _cc, newEvent, initialHandler);
                } while (handler != initialHandler);
            }
            remove
            {
                // Same compare-and-retry loop as add, so concurrent unsubscribes do not lose each
                // other's changes.
                var handler = _cc;
                EventHandler initialHandler;
                do
                {
                    initialHandler = handler;
                    var newEvent = (EventHandler)Delegate.Remove(initialHandler, value);
                    handler = Interlocked.CompareExchange(ref _cc, newEvent, initialHandler);
                } while (handler != initialHandler);
            }
        }



        public System.Xml.XmlDocument StyledLayerDescriptor
        {
            get { return null; }
        }

        public string GeometryFieldName { get { return "Geometry"; } }


        public ILayerConfiguration Configuration
        {
            get { return null; }
        }

        public bool Refresh(IProviderLayer layer)
        {
            // The layer receives this provider's own list, including every feature Add created in
            // the constructor; the result is true unconditionally.
            layer.ReplaceFeatures(_features);
            return true;
        }
    }
}
