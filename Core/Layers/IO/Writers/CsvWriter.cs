/*
 * Writes features to a UTF-8 CSV file at ConnectionString, creating or truncating it in the
 * constructor. Before the first batch it writes a header row from the attribute definition names.
 * Each batch is written in that column order, and Dispose closes the writer and the file.
 */
using System;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using NetTopologySuite.Features;
using Core.Utils.Gis;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
namespace Core.Layers.IO.Writers
{
    /// <summary>
    /// Writes the features to a csv.
    /// </summary>
    public class CsvWriter : BaseWriter, IFeatureWriter
    {
        private readonly FileStream _stream;
        private readonly StreamWriter _writer;
        private bool _isDisposed;
        private bool _first = true;

        private List<KeyValuePair<string, Type>> _ad = new List<KeyValuePair<string, Type>>();

        public CsvWriter(Core.Layers.Interfaces.ILayerIOSettings settings)
            : base(settings)
        {
            _stream = new FileStream(ConnectionString, FileMode.Create);
            _writer = new StreamWriter(_stream, Encoding.UTF8);
        }

        public void Write(IEnumerable<Feature> features)
        {
            // The columns are read from the current definitions on each call. The header, however,
            // is written only once, on the first call.
            List<string> attributeCollection = AtrributeDefinitions.Select(x => x.Key).ToList();
            if (_first)
            {
                CSVWriter.WriteHeader(_writer, attributeCollection);
            }

            CSVWriter.Write(_writer, attributeCollection, features, false);
            // The flag is cleared even after an empty first batch, so the header is never written
            // twice.
            _first = false;
        }

        public void Dispose()
        {
            if (!_isDisposed)
            {
                _isDisposed = true;
                // Closing the StreamWriter flushes buffered text and also closes _stream. A second
                // Dispose does nothing.
                _writer.Close();
            }
        }
    }
}
