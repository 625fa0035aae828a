/*
 * Common base for feature writers; it reads everything it needs from the IO settings once, in the
 * constructor. It keeps a name-to-type map of attribute definitions that subclasses use as their
 * column list and that MergeAttributeDefinitions can only extend. It picks up the connection
 * string and either the output EPSG or a numeric SRID. ToString derives a display name from the
 * same options.
 */
using Core.Layers.Interfaces.IO;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Core.Layers.Interfaces;
using System.IO;

namespace Core.Layers.IO.Writers
{
    /// <summary>
    /// Base writer that implements some common functionality.
    /// </summary>
    public class BaseWriter : IHasLayerIOSettings
    {
        private readonly Dictionary<string, Type> _attributeDefinitions;

        public ILayerIOSettings Settings { get; private set; }
        public string ConnectionString { get; private set; }
        public int SRID { get;protected set; }
        public virtual EPSG Epsg { get; protected set; }

        protected IEnumerable<KeyValuePair<string, Type>> AtrributeDefinitions { get { return _attributeDefinitions; }}

        public BaseWriter(ILayerIOSettings settings)
        {
            Settings = settings;
            // GroupBy keeps the first type seen for each name, so duplicate names do not make
            // ToDictionary throw. For example, ("a", int) then ("a", string) gives {a: int}.
            _attributeDefinitions = settings.AtrributeDefinitions.GroupBy(x => x.Key).ToDictionary(x => x.Key, x => x.First().Value);

            // Without this option ConnectionString stays null, and subclasses that open it as a
            // file path will fail.
            if (Settings.Options.ContainsKey(Core.Layers.Interfaces.IO.Constants.ConnectionString))
            {
                ConnectionString = Settings.Options[Core.Layers.Interfaces.IO.Constants.ConnectionString];
            }

            // An explicit output format takes priority. Only UNKOWN falls back to the SRID
            // option, and an unparsable SRID leaves it at 0.
            if (Settings.OutputFormat != EPSG.UNKOWN)
            {
                // With an explicit output format the SRID option is not read at all, so SRID stays
                // 0.
                Epsg = Settings.OutputFormat;
            }
            else
            {
                if (Settings.Options.ContainsKey(Core.Layers.Interfaces.IO.Constants.SRID))
                {
                    int srid = 0;
                    if (Int32.TryParse(Settings.Options[Core.Layers.Interfaces.IO.Constants.SRID], out srid))
                    {
                        SRID = srid;
                    }
                }
            }
        }

        public void MergeAttributeDefinitions(IEnumerable<KeyValuePair<string, Type>> attributeDefinitions)
        {
            foreach (KeyValuePair<string, Type> attributeDefinition in attributeDefinitions)
            {
                // An existing name keeps its type and new names are added. For example, merging
                // ("a", string) and ("b", double) into {a: int} gives {a: int, b: double}.
                if (!_attributeDefinitions.ContainsKey(attributeDefinition.Key))
                {
                    _attributeDefinitions.Add(attributeDefinition.Key, attributeDefinition.Value);
                }
            }
        }

        public override string ToString()
        {
            // The name is chosen in this order: the feature class name option, then the file name
            // from the connection string, then the literal "Writer".
            if (Settings.Options.ContainsKey(Constants.FEATURE_CLASS_NAME))
            {
                return Settings.Options[Constants.FEATURE_CLASS_NAME];
            }

            if (Settings.Options.ContainsKey(Constants.ConnectionString))
            {
                try
                {
                    // Only the last path part is returned; for example "out/roads.csv" gives
                    // "roads.csv". FileInfo throws on an unusable path, which falls through to
                    // "Writer".
                    return new FileInfo(Settings.Options[Constants.ConnectionString]).Name;
                }
                catch (Exception)
                {
                    //no file name
                }
            }

            return "Writer";
        }
    }
}
