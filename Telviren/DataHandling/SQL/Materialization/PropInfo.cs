/*
 * Groups a property's name, setter method and type in one settable record.
 */
using System;
using System.Reflection;
using Telviren.DataHandling.SQL.Serialization;

namespace Telviren.DataHandling.SQL.Materialization
{
    internal class PropInfo
    {
        public string Name { get; set; }
        public MethodInfo Setter { get; set; }
        public Type Type { get; set; }
    }
}
