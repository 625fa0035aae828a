using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Tests.Visualizers
{
    /// <summary>
    /// The visualizer tests open real windows, so they run one after the other.
    /// </summary>
    [CollectionDefinition("Visualizers", DisableParallelization = true)]
    public class VisualizersCollection
    {
    }

    /// <summary>
    /// Base of the visualizer tests: after each test the objects it made are finalized while the
    /// test output is still open (some layers report their finalization on the console).
    /// </summary>
    public abstract class VisualizerTest : IDisposable
    {
        public void Dispose()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }
    }

    /// <summary>
    /// Opens controls on real windows and works their dialogs, as a user would.
    /// </summary>
    internal static class Ui
    {
        /// <summary>
        /// Puts the visualizer in a window of its own, filling it, as the visualizers manager puts
        /// it in a dock panel, and shows the window.
        /// </summary>
        public static Form Show(Control control)
        {
            var form = new Form { ClientSize = new System.Drawing.Size(900, 500), Text = control.GetType().Name };
            control.Dock = DockStyle.Fill;
            form.Controls.Add(control);
            form.Show();
            Application.DoEvents();
            // Mono posts every SynchronizationContext callback, a BackgroundWorker's completion
            // among them, through one control made on the thread that first used Windows Forms.
            // The runner may move later tests to another thread: the window's thread takes that
            // control over, as the program's one UI thread holds it.
            var invoker = typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
            if (((Control)invoker.GetValue(null)).InvokeRequired)
            {
                var owner = new Control();
                owner.CreateControl();
                invoker.SetValue(null, owner);
            }
            return form;
        }

        /// <summary>
        /// Handles the window messages until the condition holds; false when it did not within
        /// the time.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds = 15000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.ElapsedMilliseconds > milliseconds)
                    return false;
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return true;
        }

        /// <summary>
        /// Answers the next dialog that opens: the handler gets each open window of the given
        /// type as it appears and tells whether it dealt with it. Runs on the window messages, so
        /// it works while a modal dialog blocks the caller.
        /// </summary>
        public static void Answer<T>(Func<T, bool> handler) where T : Form
        {
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Stopped while the handler runs: it may open a nested dialog of its own.
                timer.Stop();
                foreach (var form in Application.OpenForms.OfType<T>().ToList())
                {
                    if (form.Visible && handler(form))
                    {
                        timer.Dispose();
                        return;
                    }
                }
                timer.Start();
            };
            timer.Start();
        }

        /// <summary>
        /// Answers the next message box with the given button and keeps its text.
        /// </summary>
        public static void AnswerMessageBox(DialogResult result, List<string> texts = null)
        {
            Answer<Form>(form =>
            {
                if (form.GetType().Name != "MessageBoxForm")
                    return false;
                if (texts != null)
                    texts.Add(string.Join(" ", All(form).Select(c => c.Text).Concat(new[] { form.Text, MessageText(form) })));
                form.DialogResult = result;
                form.Close();
                return true;
            });
        }

        private static string MessageText(Form form)
        {
            var field = form.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            return field == null ? "" : Convert.ToString(field.GetValue(form));
        }

        public static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return All(parent).OfType<T>().First(c => c.Name == name);
        }

        /// <summary>
        /// A private field of a control, such as a designer-made button.
        /// </summary>
        public static T Field<T>(object owner, string name)
        {
            var field = owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            return (T)field.GetValue(owner);
        }
    }
}
