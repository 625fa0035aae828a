/*
 * Fills a two-column list with a layer's name, runtime class name, feature count, overall extent
 * and attribute definitions. The extent starts as an empty envelope and grows over the envelope of
 * every feature that has a geometry.
 */
using System.Linq;
using System.Windows.Forms;
using Core.Layers.Interfaces;

namespace Core.Visualizers.LayerManager
{
    /// <summary>
    /// Shows the properties of a layer: its name, kind, feature count, extent and attributes.
    /// </summary>
    public class LayerProperties : Form
    {
        public LayerProperties(ILayer layer)
        {
            Text = "Properties of " + layer.Name;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new System.Drawing.Size(400, 300);
            var list = new ListView { Dock = DockStyle.Fill, View = View.Details, Name = "properties" };
            list.Columns.Add("Property", 140);
            list.Columns.Add("Value", 240);

            var features = layer.FeatureCollection.Features;
            var extent = new Envelope();
            foreach (var feature in features.Where(f => f.Geometry != null))
            {
                extent.ExpandToInclude(feature.Geometry.EnvelopeInternal);
            }
            Add(list, "Name", layer.Name);
            Add(list, "Type", layer.GetType().Name);
            Add(list, "Features", features.Count.ToString());
            // With no geometries the envelope stays null, and the extent is shown as an empty
            // string.
            Add(list, "Extent", extent.IsNull ? "" : extent.ToString());
            if (layer.AttributeDefinitions != null)
            {
                foreach (var attribute in layer.AttributeDefinitions)
                {
                    // One row per definition, showing the key and the value's Name, or an empty
                    // string when the value is null.
                    Add(list, "Attribute " + attribute.Key, attribute.Value == null ? "" : attribute.Value.Name);
                }
            }
            Controls.Add(list);
        }

        private static void Add(ListView list, string property, string value)
        {
            list.Items.Add(new ListViewItem(new[] { property, value }));
        }
    }
}
