using System.Collections.Generic;
using System.IO;
using NetTopologySuite.Features;
using WW.Cad.Drawing.DrawContext;
using WW.Cad.IO;

namespace Core.Utils.Gis
{
    /// <summary>
    /// Reads the entities of a CAD drawing as features, through the wireframe callbacks of the
    /// CoordinatesCollector.
    /// </summary>
    public class CADReader
    {
        public enum Format
        {
            DGN,
            DWG
        }

        private readonly Stream _stream;

        public Format FileFormat { get; private set; }

        public CADReader(Stream stream, Format format)
        {
            _stream = stream;
            FileFormat = format;
        }

        /// <summary>
        /// Reads the whole drawing; one feature per drawn entity part.
        /// </summary>
        public List<Feature> ReadAll()
        {
            var model = DxfReader.Read(_stream);
            var collector = new CoordinatesCollector();
            model.Draw(new Wireframe(model), collector);
            return collector.Features;
        }
    }
}
