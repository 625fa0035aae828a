/*
 * Reads a GML geometry from a string, an XmlDocument, a StringReader or an XmlReader.
 */
using GeoAPI.Geometries;
using NetTopologySuite.Features;
using System;
using System.Xml;
using System.IO;

namespace Core.Layers.Interfaces.IO
{
    public interface IGMLReader
    {
        IGeometry Read(String xmlText);

        IGeometry Read(XmlDocument document);

        IGeometry Read(StringReader stringReader);

        IGeometry Read(XmlReader reader);
    }
}
