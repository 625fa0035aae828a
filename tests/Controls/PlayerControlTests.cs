/*
 * Tests the player control's buttons, keys and strip layout through a subclass that acts as the
 * host. The subclass answers the play, pause, step and go-to-frame events by moving the frame
 * through SetVideoIndex, and its Tick stands in for the playback timer. The control is expected to
 * fill in the manager's PlayerControlToolBar, which starts null here, and the tests find its
 * buttons there by name.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Core.Displays.PlayerCtrl;
using ObneNex.Interfaces;
using Xunit;

namespace Tests.Controls
{
    public class PlayerControlTests
    {
        /// <summary>
        /// Plain holder for the toolbar manager interface; every strip starts null.
        /// </summary>
        private class ToolBars : IToolBarsManager
        {
            public ToolStrip AnnotationsToolBar { get; set; }
            public ToolStrip PlayerControlToolBar { get; set; }
            public ToolStrip SurfaceModuleToolBar { get; set; }
            public ToolStrip ModulesToolBar { get; set; }
            public ToolStrip EditToolsToolBar { get; set; }
        }

        /// <summary>
        /// Cursor manager that ignores pushes and pops and reports the system's current cursor.
        /// </summary>
        private class CursorKeeper : ICursorManager
        {
            public void PushCursor(Cursor cursor) { }
            public void PopCursor(Cursor cursor) { }
            public void AddCursorControl(Control control) { }
            public Cursor CurrentCursor { get { return Cursor.Current; } }
        }

        /// <summary>
        /// A display as the program derives it from the player control, with the part of its host
        /// that moves through the recording on the control's events.
        /// </summary>
        private class Display : PlayerControl
        {
            /// <summary>
            /// Set and cleared only by the play and pause handlers; Tick reads it.
            /// </summary>
            public bool Playing;

            /// <summary>
            /// Each event gets the move a host would make: the steps add or subtract one from the
            /// current frame, and go-to-frame jumps to the fixed frame 42 that the test checks.
            /// </summary>
            public Display(ToolBars toolBars)
                : base(toolBars, null, new CursorKeeper(), null, null, null, null, null)
            {
                PlayEvent += () => Playing = true;
                PauseEvent += () => Playing = false;
                StepForwardEvent += () => SetVideoIndex(Position + 1);
                StepBackEvent += () => SetVideoIndex(Position - 1);
                GotoFrameEvent += () => SetVideoIndex(42);
            }

            public long Position
            {
                // Reads the control's own frame field, so it shows what SetVideoIndex accepted,
                // not what was asked for.
                get { return _currentFrameNr; }
            }

            /// <summary>One frame time of the host's playback.</summary>
            public void Tick()
            {
                if (Playing)
                {
                    SetVideoIndex(Position + 1);
                }
            }
        }

        private static void Click(ToolBars toolBars, string name)
        {
            // Single throws unless exactly one item carries the name, so a renamed button fails
            // here.
            toolBars.PlayerControlToolBar.Items.Cast<ToolStripItem>().Single(i => i.Name == name).PerformClick();
        }

        [Fact]
        public void PlayPauseStepAndGoToFrameMoveThePosition()
        {
            var toolBars = new ToolBars();
            using (var form = new Form())
            {
                var display = new Display(toolBars) { Dock = DockStyle.Fill };
                form.Controls.Add(display);
                form.Show();
                // With 100 frames set, frame 100 lies past the end; the call near the end of the
                // test relies on that.
                display.SetVideoRange(100);
                // The buttons are enabled first because PerformClick does nothing on a disabled
                // ToolStripItem.
                display.EnablePlayControlButtons(true);

                // From frame 0: step forward to 1, play with two ticks to 3, pause so a tick stays
                // at 3, step back to 2, go-to-frame to 42.
                Click(toolBars, "tsbStepForward");
                Assert.Equal(1, display.Position);
                Click(toolBars, "tsbPlay");
                display.Tick();
                display.Tick();
                Assert.Equal(3, display.Position);
                Click(toolBars, "tsbPause");
                display.Tick();
                Assert.Equal(3, display.Position);
                Click(toolBars, "tsbStepBack");
                Assert.Equal(2, display.Position);
                Click(toolBars, "tsbGotoFrame");
                Assert.Equal(42, display.Position);

                // An index past the range is dropped and the position stays.
                display.SetVideoIndex(100);
                Assert.Equal(42, display.Position);

                // Space on the view, where the player's keys arrive, plays on forward after the
                // pause button too.
                System.Action space = () => typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(display.View3D, new object[] { new KeyEventArgs(Keys.Space) });
                space();
                Assert.True(display.Playing);
                Click(toolBars, "tsbPause");
                // After a pause by button, Space must start play again, so the key cannot simply
                // toggle a state the button left behind.
                space();
                Assert.True(display.Playing);
            }
        }

        [Fact]
        public void ToolStripsJoinedToThePlayerStayAboveTheViewWhenTheWindowGrows()
        {
            var toolBars = new ToolBars();
            using (var form = new Form())
            {
                var display = new Display(toolBars) { Dock = DockStyle.Fill };
                form.Controls.Add(display);
                form.Show();
                // The module strips, joined at row 1 as the program does, in a small window.
                var strips = new[] { new ToolStrip(new ToolStripButton("Modules")), new ToolStrip(new ToolStripButton("Measure on surfaces")) };
                foreach (var strip in strips)
                    display.ShowToolStrip(strip, 1);
                // (The pointer is kept off the view, which needs the program's tools to follow it.)
                Cursor.Position = System.Drawing.Point.Empty;
                // The window grows only after the strips are added, which is the case under test;
                // DoEvents lets the resize and relayout finish before positions are read.
                form.Size = new System.Drawing.Size(1500, 950);
                Application.DoEvents();

                // Every strip, the player bar included, must end at or above the top of the
                // container's content panel.
                var container = Tests.Visualizers.Ui.All(display).OfType<ToolStripContainer>().Single();
                foreach (var strip in strips.Concat(new[] { toolBars.PlayerControlToolBar }))
                    Assert.True(strip.Bottom <= container.ContentPanel.Top, strip.Items[0].Text + " is under the view");
            }
        }
    }
}
