/*
 * A GeometryLayer whose attribute definitions are the schema given at construction, such as
 * LayerExporter.Schema(), while the features go to the base layer.
 */
using Core.Layers.GenericOverlay;
using NetTopologySuite.Features;
using System;
using System.Collections.Generic;

namespace Core.Visualizers.MasterMind
{
    public class MyLayer : GeometryLayer
    {
        private readonly List<KeyValuePair<string, Type>> _mySchema;

        public MyLayer(string name, List<KeyValuePair<string, Type>> schema, List<Feature> features) : base(name, features)
        {
            _mySchema = schema;
        }

        public override List<KeyValuePair<string, Type>> AttributeDefinitions
        {
            get { return _mySchema; }
        }
    }
}
