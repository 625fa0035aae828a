/*
 * Plain data pairing a CSV column header with a name, type and converter.
 */
using System;
using CsvHelper.TypeConversion;

namespace Core.Layers.IO.Readers
{
    public struct CSVMap
    {
        public ITypeConverter Converter;
        public string ColumnHeader;
        public string Name;
        public Type Type;
    }
}
