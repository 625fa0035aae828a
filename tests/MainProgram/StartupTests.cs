/*
 * Starts the whole program with no licence tool present and checks that start-up still finishes. A
 * licence error appears among the licence messages and there is no licence object. The main window
 * shows its four top menus, both workflows exist and the display view supports render modes.
 * Licensed modules stay disabled.
 */
using System.Linq;
using System.Windows.Forms;
using Core.Views.Interfaces;
using ObneNex;
using Xunit;

namespace Tests.MainProgram
{
    /// <summary>
    /// Sharing the ObneNex collection keeps xUnit from running these tests in parallel with other
    /// tests of that collection, which all start the same program.
    /// </summary>
    [Collection("ObneNex"), Trait("Program", "ObneNex")]
    public class StartupTests
    {
        [Fact]
        public void StartShowsTheMainWindowWithNoLicenceAfterTheLicenceMessage()
        {
            // The using block disposes the running program when the checks end, even when an
            // assertion fails.
            using (var program = new RunningProgram())
            {
                // No licence tool here: the check says so and start-up goes on with no licence.
                Assert.Contains(program.LicenseMessages, m => m.StartsWith("License tool error"));
                Assert.Null(program.License);

                Form form = program.Controller.MainForm;
                Assert.True(form.Visible);
                // Single() fails the test unless the form holds exactly one menu strip; the item
                // texts are compared in order, so reordering the menus also fails it.
                var menus = form.Controls.OfType<MenuStrip>().Single().Items.Cast<ToolStripItem>().Select(i => i.Text).ToList();
                Assert.Equal(new[] { "File", "Modules", "Options", "Help" }, menus);
                Assert.NotNull(program.Controller.ImageDataWorkflow);
                Assert.NotNull(program.Controller.GPSWorkflow);
                Assert.IsAssignableFrom<ISupportRenderModes>(program.Controller.Display.View);
                // Licensed modules stay off without a licence.
                var modules = form.Controls.OfType<MenuStrip>().Single().Items.Cast<ToolStripMenuItem>().Single(i => i.Text == "Modules");
                // Single() fails the test if the Modules menu has no "Layer Manager" item or has
                // more than one.
                Assert.False(modules.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "Layer Manager").Enabled);
            }
        }
    }
}
