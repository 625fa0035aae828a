/*
 * Creates a new SpatiaLite database for a layer and inserts features into it. The constructor
 * checks the schema and works out the .sqlite file path. It rejects a file that already exists,
 * then opens, truncates and creates the layer. Each Write converts a batch into a temporary layer
 * and inserts it in one call, and Dispose releases the database layer.
 */
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Layers.Types.Exceptions;
using Telviren.SDK.Data.Entities;
using Telviren.SDK.Data.IO.SpatialDbLayer;
using Telviren.SDK.Data.IO.SpatialDbLayer.SpatiaLite;
using Telviren.SDK.Interfaces;
using IFeature = Telviren.SDK.Interfaces.IFeature;
using NetTopologySuite.Features;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Core.Layers.IO.Writers
{
    /// <summary>
    /// Writes a SpatiaLite datasource
    /// </summary>
    public class SpatiaLiteWriter : BaseWriter, IFeatureWriter
    {
        private readonly List<string> _reservedWords = new List<string>()
        {
            "id", "rowid"
        };

        private readonly SpatialDbLayer _spatialLayer;

        public SpatiaLiteWriter(ILayerIOSettings settings)
            : base(settings)
        {
            // Check if the schema contains any of the reserved words from the list above.
            if (settings.AtrributeDefinitions.Select(
                x => x.Key.ToLower()).Except(_reservedWords).Count() != settings.AtrributeDefinitions.Count)
            {
                var exceptionMessage = new StringBuilder(
                    "The schema contains an attribute name that cannot be converted to an SQL column. \n\n");
                exceptionMessage.AppendLine(
                    "Please modify the schema so it does not contain  any of the words \n");

                foreach (var reservedWord in _reservedWords)
                {
                    exceptionMessage.Append(reservedWord.ToUpper() + " ");
                }

                throw new InvalidSchemaException(exceptionMessage.ToString());
            }

            _spatialLayer = new SpatialDbLayer(new SqliteSpatialDbLayerProvider());
            _spatialLayer.Schema = settings.AtrributeDefinitions.ToList();
            _spatialLayer.Name = settings.Options[Interfaces.IO.Constants.FEATURE_CLASS_NAME];

            // A path ending in ".sqlite" (case-sensitive) is used as it is; otherwise, when the
            // recording directory option is set, the connection string is treated as a folder and
            // the file becomes that folder plus the layer name plus ".sqlite".
            if (ConnectionString != null && ConnectionString.EndsWith(".sqlite"))
            {
                _spatialLayer.Url = new FileInfo(ConnectionString);
            }
            else if (settings.Options.ContainsKey(
                Interfaces.IO.Constants.RecordingDirectory))
            {
                _spatialLayer.Url =
                    new FileInfo(
                        Path.Combine(ConnectionString, _spatialLayer.Name) +
                            ".sqlite");
            }

            // An existing file is rejected before anything is opened.
            if (_spatialLayer.Url.Exists)
            {
                var overwriteExceptionMessage =
                    new StringBuilder("The " + _spatialLayer.Url + " already exists. \n\n");
                overwriteExceptionMessage.AppendLine("If you want to merge the layer into this Spatialite datasource,");
                overwriteExceptionMessage.AppendLine("than this can be done by choosing the 'Merge with' option in the layer import routine.");
                overwriteExceptionMessage.AppendLine("Otherwise (re)move the datasouce or choose a different directory location.");
                throw new CouldNotOverwriteDataSourceException(overwriteExceptionMessage.ToString());
            }

            // These three calls run in the constructor, so the database layer is ready before the
            // first Write.
            _spatialLayer.Open();
            _spatialLayer.Truncate();
            _spatialLayer.Create();
        }

        /// <summary>
        /// Reports WGS84 whatever the settings say.
        /// </summary>
        public override EPSG Epsg
        {
            get { return EPSG.WGS84; }
        }

        public void Dispose()
        {
            _spatialLayer.Dispose();
        }

        public void Write(IEnumerable<Feature> features)
        {
            // Each call builds a throwaway layer so the whole batch goes in through one Insert
            // call.
            var layer = new Layer("TEMP");
            foreach (var feature in features)
            {
                // The geometry is passed as its WKT text together with its SRID; attributes are
                // copied by name with their values unchanged.
                IFeature feat = layer.Features.Add(feature.Geometry.ToString(), feature.Geometry.SRID);
                var names = feature.Attributes.GetNames();
                foreach (var name in names)
                {
                    feat.Attributes.Add(name, feature.Attributes[name]);
                }
            }
            _spatialLayer.Insert(layer.Features);
        }
    }
}
