/*
 * Builds a form from an entity description and checks five things: each attribute gets a label and
 * a control tagged with its description, edits write back into the description, updates match
 * attributes by display name, enum choices follow their conditions, and a missing layout falls
 * back to a default.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Core.Utils.Types;
using Core.Utils.UserControls;
using Xunit;

namespace Tests.Controls
{
    public class EntityEditorTests
    {
        /// <summary>
        /// Yields each child before its descendants, so controls inside nested panels are found
        /// too.
        /// </summary>
        private static IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child))
                {
                    yield return grandChild;
                }
            }
        }

        private static T ControlOf<T>(Form form, AttributeDescription ad) where T : Control
        {
            // Tag is compared by reference, and Single fails the test unless exactly one control
            // of type T carries this description.
            return All(form).OfType<T>().Single(c => c.Tag == ad);
        }

        private static ConfigurableGUIForm Show(EntityDescription ed)
        {
            var form = new ConfigurableGUIForm();
            form.Init(null, null, ed);
            form.Show();
            // Pumps pending messages so creation and layout finish before the controls are
            // inspected.
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// The out parameters hand back the two attribute objects, so tests can look up their
        /// controls and read their values.
        /// </summary>
        private static EntityDescription Tree(out AttributeDescription name, out AttributeDescription height)
        {
            name = new AttributeDescription { DisplayName = "Name", Type = AttributeType.String, Value = "Oak" };
            height = new AttributeDescription { DisplayName = "Height", Type = AttributeType.Int, Value = "12" };
            var ed = new EntityDescription { DisplayName = "Tree", Layout = new EntityLayout() };
            ed.Attributes.Add(name);
            ed.Attributes.Add(height);
            return ed;
        }

        [Fact]
        public void EditorShowsTheAttributesAndTakesAnEdit()
        {
            AttributeDescription name, height;
            using (ConfigurableGUIForm form = Show(Tree(out name, out height)))
            {
                var labels = All(form).OfType<Label>().Select(l => l.Text).ToList();
                Assert.Contains("Name", labels);
                Assert.Contains("Height", labels);
                TextBox text = ControlOf<TextBox>(form, name);
                Assert.Equal("Oak", text.Text);
                Assert.Equal(12m, ControlOf<NumericUpDown>(form, height).Value);

                // Assigning Text raises TextChanged as typing would; the edit is expected in the
                // description at once, with Dirty set.
                text.Text = "Elm";

                Assert.Equal("Elm", name.Value);
                Assert.True(name.Dirty);
            }
        }

        [Fact]
        public void NumberThatIsNoIntegerIsShownAsZeroAndAnUnknownNameChangesNothing()
        {
            AttributeDescription name, height;
            using (ConfigurableGUIForm form = Show(Tree(out name, out height)))
            {
                // Height's "3.5" is no integer and is expected to show as 0; Width matches no
                // attribute, so nothing else changes and Name still reads "Oak".
                form.UpdateAttributeDescriptionValue(new List<AttributeDescription>
                {
                    new AttributeDescription { DisplayName = "Height", Type = AttributeType.Int, Value = "3.5" },
                    new AttributeDescription { DisplayName = "Width", Type = AttributeType.String, Value = "x" },
                });

                Assert.Equal(0m, ControlOf<NumericUpDown>(form, height).Value);
                Assert.Equal("Oak", ControlOf<TextBox>(form, name).Text);
            }
        }

        [Fact]
        public void ChoiceWhoseConditionFailsIsNotOffered()
        {
            var road = new AttributeDescription { DisplayName = "Type", Type = AttributeType.String, Value = "road" };
            // Bracketed conditions test other attributes' values: with Type "road", Stop has no
            // condition, Yield and Bridge hold and Buoy fails, which gives three choices.
            var sign = new AttributeDescription { DisplayName = "Sign", Type = AttributeType.Enum, EnumValues = "Stop|Yield[Type='road']|Buoy[Type='water']|Bridge[Type='road' or Type='water']" };
            var ed = new EntityDescription { Layout = new EntityLayout() };
            ed.Attributes.Add(road);
            ed.Attributes.Add(sign);
            using (ConfigurableGUIForm form = Show(ed))
            {
                ComboBox combo = ControlOf<ComboBox>(form, sign);
                Assert.Equal(new[] { "Stop", "Yield", "Bridge" }, combo.Items.Cast<string>().ToArray());

                // Now Yield fails, Bridge keeps its place and Buoy is appended.
                ControlOf<TextBox>(form, road).Text = "water";

                // A choice shown again goes to the end of the list.
                Assert.Equal(new[] { "Stop", "Bridge", "Buoy" }, combo.Items.Cast<string>().ToArray());
            }
        }

        [Fact]
        public void EntityWithoutLayoutIsLaidOutWithTheDefaultLayout()
        {
            AttributeDescription name, height;
            EntityDescription ed = Tree(out name, out height);
            ed.Layout = null;
            using (ConfigurableGUIForm form = Show(ed))
            {
                Assert.Equal("Oak", ControlOf<TextBox>(form, name).Text);
                // 115 is the label width the default layout is expected to give.
                Assert.Equal(115, All(form).OfType<Label>().Single(l => l.Text == "Name").Width);
            }
        }
    }
}
