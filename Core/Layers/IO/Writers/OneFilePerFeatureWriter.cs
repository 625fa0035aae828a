/*
 * Splits a write into one output file per feature. For each feature, Write clones the settings,
 * removes the one-file-per-feature options, and points the connection string at a path built from
 * the filename template. It then asks WriterProvider for an ordinary writer, which receives just
 * that feature and is disposed at once. The output folder and extension always come from the
 * original connection string, and a running counter numbers the features.
 */
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Layers.IO.Export;
using Core.Layers.Utils;
using NetTopologySuite.Features;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace Core.Layers.IO.Writers
{
    /// <summary>
    /// Writes each feature to an idividual file.
    /// </summary>
    internal class OneFilePerFeatureWriter : BaseWriter, IFeatureWriter
    {
        /// <summary>
        /// Counts only features actually written; it feeds %FEATURE% and does not advance for
        /// features skipped after a folder error, so the numbers stay consecutive.
        /// </summary>
        private int _processed;
        private readonly string _outputFile;
        private readonly string _outputFileTemplate;

        /// <summary>
        /// The match is lazy, so "%A%_%B%" yields two names, A and B, rather than one long span.
        /// </summary>
        private static readonly Regex _filenamePattern =
            new Regex("%(.*?)%", RegexOptions.Compiled);

        public OneFilePerFeatureWriter(Interfaces.ILayerIOSettings settings)
            : base(settings)
        {
            _processed = 0;
            _outputFile = settings.Options[Interfaces.IO.Constants.ConnectionString];
            _outputFileTemplate = settings.Options[
                Interfaces.IO.Constants.OneFilePerFeatureOutputFilenameTemplate];
        }

        public void Write(IEnumerable<Feature> features)
        {
            // For each input feature write a new layer IO that writes
            // to a separate output file
            foreach (Feature feature in features)
            {
                var newSettings = (LayerIOSettings)Settings.Clone();
                // If these keys stayed, WriterProvider.Get would return another per-feature writer
                // instead of a file-format writer.
                newSettings.Options.Remove(Interfaces.IO.Constants.OneFilePerFeatureOption);
                newSettings.Options.Remove(Interfaces.IO.Constants.OneFilePerFeatureOutputFilenameTemplate);

                var outputFile = GetFeatureOutputPath(feature, _processed);

                try
                {
                    // The template text itself may contain folder separators, so the target folder
                    // is created first; an IOException skips this feature without writing it.
                    var directory = Path.GetDirectoryName(outputFile);
                    if (!string.IsNullOrEmpty(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }
                }
                catch (IOException)
                {
                    continue;
                }

                newSettings.Options[Interfaces.IO.Constants.ConnectionString] = outputFile;

                using (var writer = WriterProvider.Get(newSettings))
                {
                    writer.Write(new List<Feature>() { feature });
                }

                _processed++;
            }
        }

        private string GetFeatureOutputPath(Feature feature, int i)
        {
            var root = Path.GetDirectoryName(_outputFile);
            // Example: connection string "C:\data\roads.shp", template "%FILENAME%_%FEATURE%" and
            // the third written feature give "C:\data\roads_2.shp".
            var filename = _filenamePattern.Replace(
                _outputFileTemplate,
                m => ReplaceFilenameVariable(m, i, feature));
            var ext = Path.GetExtension(_outputFile);
            return Path.Combine(root, filename + ext);
        }

        private string ReplaceFilenameVariable(
            Match match, int featureId, Feature feature)
        {
            var groupValue = match.Groups[1].Value;

            // Keywords match case-insensitively, so %feature% and %Filename% work too.
            if (groupValue.Equals("FEATURE", StringComparison.OrdinalIgnoreCase))
            {
                return featureId.ToString(CultureInfo.InvariantCulture);
            }

            if (groupValue.Equals("FILENAME", StringComparison.OrdinalIgnoreCase))
            {
                return Path.GetFileNameWithoutExtension(_outputFile);
            }

            if (feature.Attributes != null &&
                feature.Attributes.Exists(groupValue))
            {
                var value = FeatureUtilities.GetAttributeValue(feature, groupValue);
                if (value != null)
                {
                    return ToFileNamePart(
                        string.Format(CultureInfo.InvariantCulture, "{0}", value));
                }
            }

            // A placeholder that is neither a keyword nor a non-null attribute falls back to its
            // own name, so "%Zone%" without a Zone attribute becomes "Zone".
            return groupValue;
        }

        /// <summary>
        /// Invalid file-name characters and both directory separators become underscores, so "A/B"
        /// gives "A_B"; a result made only of dots, such as "..", becomes "__" instead of naming
        /// the current or parent folder.
        /// </summary>
        private static string ToFileNamePart(string value)
        {
            var invalid = Path.GetInvalidFileNameChars();
            var chars = value.ToCharArray();
            for (var i = 0; i < chars.Length; i++)
            {
                if (Array.IndexOf(invalid, chars[i]) >= 0 ||
                    chars[i] == Path.DirectorySeparatorChar ||
                    chars[i] == Path.AltDirectorySeparatorChar)
                {
                    chars[i] = '_';
                }
            }

            var result = new string(chars);
            return result.Trim('.').Length == 0 ? result.Replace('.', '_') : result;
        }

        public void Dispose()
        {
            // no files to dispose
        }
    }
}
