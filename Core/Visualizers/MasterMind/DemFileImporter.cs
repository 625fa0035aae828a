/*
 * Reads elevation tiles from a folder: each XML metadata file there gives a tile's bounding box
 * and the name of its grid file. ProcessFolder builds the whole metadata list up front, while
 * ProcessFile parses one grid into a DemFileData only when asked.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Core.Visualizers.MasterMind
{
    public class DemFileImporter
    {
        /// <summary>
        /// Fixed en-US culture so decimal points parse the same on every machine.
        /// </summary>
        private static CultureInfo _provider = new CultureInfo("en-US");
        public static DemFileMetaDataCollection ProcessFolder(string folder)
        {
            var demfiles = Directory.GetFiles(folder, "*.xml");
            if (demfiles.Length == 0)
            {
                throw new ArgumentException("spepcified folder contains no ASCII height data");
            }
            List<DemFileMetaData> list;
            // Any failure while reading or parsing one metadata file discards the whole list and
            // surfaces as an ArgumentException.
            try
            {
                list = new List<DemFileMetaData>();
                foreach (var file in demfiles)
                {
                    list.Add(CreateDemFileMetaData(file));
                }
                return new DemFileMetaDataCollection() { Items = list };
            }
            catch
            {
                throw new ArgumentException("spepcified folder contains no valid height data");
            }
        }

        private static DemFileMetaData CreateDemFileMetaData(string xmlFile)
        {
            XmlDocument doc = new XmlDocument();
            // A null resolver keeps the load from fetching external DTDs or entities.
            doc.XmlResolver = null;
            doc.Load(xmlFile);

            var west = decimal.Parse(doc.SelectSingleNode("metadata/dataIdInfo/geoBox/westBL").InnerText, _provider);

            var east = decimal.Parse(doc.SelectSingleNode("metadata/dataIdInfo/geoBox/eastBL").InnerText, _provider);

            var north = decimal.Parse(doc.SelectSingleNode("metadata/dataIdInfo/geoBox/northBL").InnerText, _provider);

            var south = decimal.Parse(doc.SelectSingleNode("metadata/dataIdInfo/geoBox/southBL").InnerText, _provider);

            // The grid file name is read relative to the XML file's folder and combined into a
            // full path below.
            var fileName = doc.SelectSingleNode("metadata/idinfo/citation/citeinfo/ftname").InnerText;
            var path = Path.GetDirectoryName(xmlFile);

            var result = new DemFileMetaData() { BoundingBox = new BoundingBox() { West = west, East = east, North = north, South = south }, FileName = Path.Combine(path,fileName) };
            return result;
        }

        public static DemFileData ProcessFile(string fileName, BoundingBox boundingBox)
        {
           var content = File.ReadAllLines(fileName);
            var nCols = int.Parse(content[0].Split(' ')[1]);
            var nRows = int.Parse(content[1].Split(' ')[1]);
            float[,] data = new float[nRows, nCols];
            for (int i = 6; i < content.Length; i++)
            {
                var values = content[i].Trim().Split(' ');
                for (int j = 0; j < values.Length; j++)
                {
                    data[i - 6, j] = float.Parse(values[j], _provider);
                }
            }
            return new DemFileData(nRows, nCols, boundingBox, data,fileName);
        }
    }
}
