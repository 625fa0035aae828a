using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BaseApplication;
using Core.Visualizers.Annotations;
using Core.Visualizers.HeightProfiler;
using Core.Visualizers.IRTracker;
using Core.Visualizers.LayerManager;
using Core.Visualizers.NClickMeasurement;
using Ninject;
using Ninject.Modules;
using Ninject.Parameters;
using ObneNex;
using ObneNex.Tools;
using Telviren.Licensing;

namespace Tests.MainProgram
{
    /// <summary>
    /// Starts the program as Program.Main does: the kernel with the program's own modules, the
    /// splash, the licence check (its message box is answered here), the map, the controller and
    /// its workflows, the modules and the main window, shown but not run.
    /// </summary>
    internal sealed class RunningProgram : IDisposable
    {
        // The last program started; a test that failed before its using began left it running.
        private static RunningProgram last;
        private bool disposed;
        private readonly IMessageFilter typedNumbers;

        // The program keeps shaders and textures of its first start in static fields; every GL
        // context shares them with this one, which lives as long as the tests.
        private static readonly OpenTK.GLControl shared = new OpenTK.GLControl();

        public RunningProgram()
        {
            if (last != null && !last.disposed)
                last.Dispose();
            shared.CreateControl();
            // Program.Main's message filter, which lets a number typed into a number box count.
            typedNumbers = (IMessageFilter)Activator.CreateInstance(typeof(Program).Assembly.GetType("ObneNex.TypedNumberFilter"), true);
            System.Windows.Forms.Application.AddMessageFilter(typedNumbers);
            // Mono rewrites user.config in place when the main window saves its recent files; a
            // settings class that the storage reader's thread reads first at that moment finds the
            // file empty, and the thread dies. Its settings are read here, before any recording.
            var readerSettings = typeof(Core.Utils.ZenneVik.FileReader).Assembly.GetType("Core.Utils.ZenneVik.Properties.Settings");
            ((System.Configuration.ApplicationSettingsBase)readerSettings.GetProperty("Default").GetValue(null))["LADY_BUG"].ToString();
            Kernel = new StandardKernel(new NinjectSettings { LoadExtensions = true });
            var programModule = (INinjectModule)Activator.CreateInstance(typeof(Program).Assembly.GetType("ObneNex.ObneNexModule"), true);
            Kernel.Load(programModule, new LayerManagerModule(), new IRTrackerModule(), new HeightProfilerModule(),
                new AnnotationModule(), new NClickMeasurementModule(), new ToolsModule());

            Splash = Kernel.Get<Splash>();
            Splash.Show();
            LicenseMessages = AnswerMessageBoxes(() => License = Program.CheckLicense(Splash));
            var display = Kernel.Get<ObneNexDisplay>();
            // The panorama view hands its mouse to the feature clicks and the tools.
            var control = ((Core.Views.Interfaces.ICanExposeRenderControl)display.View).GetRenderControl();
            Kernel.Get<ObneNex.Interfaces.IFeatureClickManager>().SetInteractionControl(control);
            Kernel.Get<ObneNex.Interfaces.IToolsManager>().SetInteractionControl(control);
            Kernel.Get<ObneNex.Interfaces.IMap>();
            Controller = Kernel.Get<ObneNexController>(new ConstructorArgument("license", License));
            Controller.LoadModules(Splash);
            Splash.Close();
            Controller.MainForm.Show();
            Pump();
            last = this;
        }

        public IKernel Kernel { get; private set; }
        public Splash Splash { get; private set; }
        public License License { get; private set; }
        public ObneNexController Controller { get; private set; }
        public string[] LicenseMessages { get; private set; }

        public BaseApplicationForm Form
        {
            get { return (BaseApplicationForm)Controller.MainForm; }
        }

        /// <summary>Runs the window messages that are waiting.</summary>
        public static void Pump()
        {
            for (int i = 0; i < 5; i++)
            {
                System.Windows.Forms.Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>Pumps messages until the condition holds or the time is up.</summary>
        public static bool WaitFor(Func<bool> condition, int milliseconds = 20000)
        {
            var until = DateTime.Now.AddMilliseconds(milliseconds);
            while (!condition())
            {
                if (DateTime.Now > until)
                    return false;
                Pump();
            }
            return true;
        }

        /// <summary>
        /// Runs the action while a timer closes every dialog it opens, as a user pressing a button
        /// would (the given answer, or closing it), and returns the titles and texts they showed.
        /// A dialog that the next of <paramref name="fills"/> takes (it returns true) is filled
        /// in and answered by it instead, e.g. by <see cref="Choose"/>.
        /// </summary>
        public static string[] AnswerMessageBoxes(Action action, DialogResult answer = DialogResult.None, params Func<Form, bool>[] fills)
        {
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            var texts = new System.Collections.Generic.List<string>();
            int next = 0;
            bool answering = false;
            using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    // Only the topmost dialog, once shown (one may pump messages while it loads) and
                    // while it takes input (one may pump them while it works, disabled).
                    Form box = System.Windows.Forms.Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible);
                    var shown = typeof(Form).GetField("shown_raised", flags);
                    if (answering || box == null || (shown != null && !(bool)shown.GetValue(box)) || !box.Enabled)
                        return;
                    var text = box.GetType().GetField("msgbox_text", flags);
                    texts.Add(box.Text + ": " + (text == null ? "" : text.GetValue(box)));
                    answering = true;
                    // Answered after the tick, so that a dialog the answer opens gets ticks of its
                    // own; the fill is taken first, so that such a dialog gets the next one.
                    var fill = next < fills.Length ? fills[next++] : null;
                    box.BeginInvoke(new Action(() =>
                    {
                        answering = false;
                        if (fill != null && fill(box))
                            return;
                        if (fill != null)
                            next--;
                        if (answer != DialogResult.None)
                            box.DialogResult = answer;
                        box.Close();
                    }));
                };
                timer.Start();
                action();
            }
            return texts.ToArray();
        }

        /// <summary>
        /// Types digits and Enter ('\r') into the control as a keyboard does: each key's key down,
        /// character and key up go into Mono's message queue for the message loop of the window
        /// shown (Mono's SendKeys types only into the active window, which Xvfb without a window
        /// manager never has).
        /// </summary>
        public static void Type(Control control, string keys)
        {
            foreach (char key in keys)
                foreach (int message in key == '\r' ? new[] { 0x100, 0x101 } : new[] { 0x100, 0x102, 0x101 })
                    Post(control, message, (IntPtr)key, IntPtr.Zero);
        }

        /// <summary>Puts a window message into Mono's message queue for the control.</summary>
        public static void Post(Control control, int message, IntPtr wParam, IntPtr lParam)
        {
            var assembly = typeof(Control).Assembly;
            var msg = assembly.GetType("System.Windows.Forms.Msg");
            var post = assembly.GetType("System.Windows.Forms.XplatUI").GetMethod("PostMessage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static,
                null, new[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null);
            post.Invoke(null, new object[] { control.Handle, Enum.ToObject(msg, message), wParam, lParam });
        }

        /// <summary>
        /// Answers Mono's file or folder dialog with the given path, as a user typing it and
        /// pressing Open/Save/OK would; false for any other dialog.
        /// </summary>
        public static Func<Form, bool> Choose(string path)
        {
            return form =>
            {
                const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
                var owner = form.GetType().GetField("owner", flags)?.GetValue(form);
                if (owner is FolderBrowserDialog)
                    ((FolderBrowserDialog)owner).SelectedPath = path;
                else if (owner is FileDialog)
                    ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", flags).GetValue(owner)).Text = path;
                else
                    return false;
                var type = owner is FileDialog ? typeof(FileDialog) : owner.GetType();
                ((Button)type.GetField(owner is FileDialog ? "openSaveButton" : "okButton", flags).GetValue(owner)).PerformClick();
                return true;
            };
        }

        /// <summary>
        /// Frees the GL views' contexts and off-screen buffers (1 GB each under Mesa), which a view
        /// frees only through its IDisposable.Dispose, with its context current so that the shared
        /// buffers are deleted; then closes the main window.
        /// </summary>
        public void Dispose()
        {
            disposed = true;
            System.Windows.Forms.Application.RemoveMessageFilter(typedNumbers);
            StopReader();
            var views = Application.OpenForms.Cast<Control>().SelectMany(Descendants)
                .Concat(new[] { Controller.ThumbnailDisplay, Controller.Display.View as Control })
                .OfType<Core.Views.BaseViews.AbstractGLControl>().Distinct();
            foreach (var view in views.ToList())
            {
                view.LockProducer();
                ((IDisposable)view).Dispose();
                view.ReleaseProducer();
            }
            AnswerMessageBoxes(() =>
            {
                Controller.MainForm.Close();
                Pump();
            });
            Kernel.Dispose();
            // GDI+ objects left to the finalizer are freed while this thread waits, not while it
            // draws: libgdiplus's font handling is not safe across threads.
            GC.Collect();
            GC.WaitForPendingFinalizers();
        }

        /// <summary>
        /// Ends the recording's reader thread through its own quit flag, pumping the frames it still
        /// hands to the window, and waits for the workflows to draw them, so that none renders into
        /// a view freed here. (Closing the client
        /// aborts the thread, which may leave the GL context's producer count raised.)
        /// </summary>
        private void StopReader()
        {
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            var client = Controller.StorageClient as Core.Storage.StorageReaderClient;
            if (client == null)
                return;
            var reader = (Core.Storage.StorageReader)typeof(Core.Storage.StorageReaderClient).GetField("_reader", flags).GetValue(client);
            if (reader.player == null)
                return;
            typeof(Core.Storage.StorageReader).GetField("_QuitPlayer", flags).SetValue(reader, true);
            WaitFor(() => !reader.player.IsAlive, 5000);
            foreach (var name in new[] { "_workflowImageData", "_workflowGPSData" })
            {
                // Only a workflow with threads (SimpleFlow) has a mediator.
                var flow = typeof(Core.Controllers.AlsaLia.AlsaLia).GetField(name, flags).GetValue(Controller);
                var field = flow == null ? null : flow.GetType().GetField("_mediator", flags);
                var mediator = field == null ? null : field.GetValue(flow);
                if (mediator == null)
                    continue;
                var scheduler = (WorkFlow.Interfaces.IScheduler)mediator.GetType().GetField("_scheduler", flags).GetValue(mediator);
                var worker = (WorkFlow.Interfaces.IWorker)mediator.GetType().GetField("_worker", flags).GetValue(mediator);
                WaitFor(() => scheduler.Count() == 0 && worker.AllDone(), 5000);
            }
        }

        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control control)
        {
            return new[] { control }.Concat(control.Controls.Cast<Control>().SelectMany(Descendants));
        }
    }
}
