/*
 * Holds one property's name and an optional value type string; the single-argument constructor
 * leaves ValueType null.
 */
using System;

namespace WFSClient
{
    public class PropertyDefinition
    {
        public string Name { get; set; }
        public string ValueType { get; set; }

        public PropertyDefinition(string name)
        {
            this.Name = name;
        }

        public PropertyDefinition(string name, string type)
        {
            this.Name = name;
            this.ValueType = type;
        }
    }
}
