/*
 * Gives each test its own folder under the system temp path, plus static builders for the shared
 * data: two WGS84 point features, the schema that matches their attributes, import and export
 * settings for a file path, and a loop that drains a feature reader. An instance owns its folder
 * and deletes it on Dispose. The static members keep no state and build new objects on every call,
 * so callers may change what they get.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Layers.IO.Export;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;

namespace Tests.GisData
{
    /// <summary>
    /// A temporary folder with the features and settings the GIS data tests share.
    /// </summary>
    public sealed class GisTestData : IDisposable
    {
        public string Folder { get; private set; }

        public GisTestData()
        {
            // The GUID in "N" form (32 hex digits, no dashes) makes each folder name unique, so
            // two instances never share a folder.
            Folder = Path.Combine(Path.GetTempPath(), "gisdata-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
        }

        public string PathOf(string fileName)
        {
            return Path.Combine(Folder, fileName);
        }

        /// <summary>
        /// Two WGS84 points with a text and a number attribute.
        /// </summary>
        public static List<Feature> Features()
        {
            return new List<Feature>
            {
                Feature(4.5, 52.1, "Kerk", 12.5),
                Feature(4.6, 52.2, "Molen", 7.25)
            };
        }

        public static Feature Feature(double x, double y, string name, double height)
        {
            var attributes = new AttributesTable();
            attributes.Add("name", name);
            attributes.Add("height", height);
            // The SRID is set on every point, so readers and writers that check it treat the
            // features as EPSG 4326.
            return new Feature(new Point(x, y) { SRID = 4326 }, attributes);
        }

        public static List<KeyValuePair<string, Type>> Schema()
        {
            return new List<KeyValuePair<string, Type>>
            {
                new KeyValuePair<string, Type>("name", typeof(string)),
                new KeyValuePair<string, Type>("height", typeof(double))
            };
        }

        /// <summary>
        /// Settings for a reader or writer of the given file, as the import and export dialogs make them.
        /// </summary>
        public static LayerIOSettings Settings(string url, string provider = null, params string[] options)
        {
            var dictionary = new Dictionary<string, string> { { Constants.ConnectionString, url } };
            if (provider != null) dictionary[Constants.PROVIDER] = provider;
            // Options are read as key, value pairs, and a trailing key with no value is skipped:
            // ("a", "b", "c") adds only a=b. Later pairs overwrite earlier entries, including the
            // connection string and the provider.
            for (var i = 0; i + 1 < options.Length; i += 2)
            {
                dictionary[options[i]] = options[i + 1];
            }
            return new LayerIOSettings(Schema(), dictionary);
        }

        public static List<Feature> ReadAll(IFeatureReader reader)
        {
            var features = new List<Feature>();
            List<Feature> batch;
            do
            {
                // The loop relies on Read returning fewer than 100 features only at the end. 250
                // features come back as 100, 100 and 50. Exactly 100 take a second read that
                // returns none.
                batch = reader.Read(100).ToList();
                features.AddRange(batch);
            }
            while (batch.Count == 100);
            return features;
        }

        public void Dispose()
        {
            try
            {
                // Deletes the folder and everything in it. An IOException, such as one from a file
                // that is still open, leaves the folder behind rather than failing the test; other
                // exceptions still propagate.
                Directory.Delete(Folder, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
