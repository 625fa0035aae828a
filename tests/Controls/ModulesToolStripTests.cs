/*
 * Checks that the module strip's layer-edit button reports each toggle through
 * EditLayerActiveChanged and stays unchecked when a handler cancels the switch. All flattens the
 * control tree so the button can be found by name inside nested strips.
 */
using System.Linq;
using System.Windows.Forms;
using Core.Utils.UserControls;
using Xunit;

namespace Tests.Controls
{
    public class ModulesToolStripTests
    {
        private static System.Collections.Generic.IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        [Fact]
        public void ModuleSwitchThatAHandlerRefusesEndsUnchecked()
        {
            using (var strip = new ModulesToolStrip())
            {
                ToolStripButton edit = All(strip).OfType<ToolStrip>().SelectMany(s => s.Items.OfType<ToolStripButton>())
                    .Single(b => b.Name == "toolStripButtonLayerEdit");
                bool? active = null;
                strip.EditLayerActiveChanged += (s, e) => active = e.Active;

                edit.PerformClick();
                Assert.True(active);
                Assert.True(edit.Checked);

                edit.PerformClick();
                Assert.False(active);
                // Handlers run in the order they were subscribed, so on the next click the first
                // one still records Active as true before this one sets Cancel.
                strip.EditLayerActiveChanged += (s, e) => e.Cancel = true;
                edit.PerformClick();

                Assert.True(active);
                Assert.False(edit.Checked);
            }
        }
    }
}
