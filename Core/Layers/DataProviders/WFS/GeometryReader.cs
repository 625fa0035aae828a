/*
 * Maps a WFS version string to the GML reader that parses geometries for it. Version 1.0.0 gets
 * WFSClient.GMLReader, 1.1.0 and 2.0.0 share GMLV3Reader, and any other string yields null.
 */
using Core.Layers.Interfaces.IO;
using GeoAPI.Geometries;
using NetTopologySuite.Geometries;

namespace Core.Layers.DataProviders.WFS
{
    internal static class GMLReaderFactory
    {
        /// <summary>
        /// Uses each reader's parameterless constructor, so a GMLV3Reader made here falls back to
        /// GeometryFactory.Default.
        /// </summary>
        internal static IGMLReader CreateReader(string version)
        {
            switch (version)
            {
                case "1.0.0":
                    return new WFSClient.GMLReader();
                case "1.1.0":
                case "2.0.0":
                    return new GMLV3Reader();
                default:
                    return null;
            }
        }

        /// <summary>
        /// Follows the same version mapping as CreateReader but hands the supplied factory to the
        /// reader.
        /// </summary>
        internal static IGMLReader Create(string version, IGeometryFactory factory)
        {
            switch (version)
            {
                case "1.0.0":
                    return new WFSClient.GMLReader(factory);
                case "1.1.0":
                case "2.0.0":
                    return new GMLV3Reader(factory);
                default:
                    return null;
            }
        }
    }

    internal partial class GMLV3Reader : IGMLReader
    {
        /// <summary>
        /// The factory this reader builds geometries with, fixed once by the constructor.
        /// </summary>
        private readonly IGeometryFactory _factory;

        public GMLV3Reader()
            : this(GeometryFactory.Default)
        {
        }

        public GMLV3Reader(IGeometryFactory factory)
        {
            _factory = factory;
        }
    }
}
