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
        public RunningProgram()
        {
            Kernel = new StandardKernel(new NinjectSettings { LoadExtensions = true });
            var programModule = (INinjectModule)Activator.CreateInstance(typeof(Program).Assembly.GetType("ObneNex.ObneNexModule"), true);
            Kernel.Load(programModule, new LayerManagerModule(), new IRTrackerModule(), new HeightProfilerModule(),
                new AnnotationModule(), new NClickMeasurementModule(), new ToolsModule());

            Splash = Kernel.Get<Splash>();
            Splash.Show();
            LicenseMessages = AnswerMessageBoxes(() => License = Program.CheckLicense(Splash));
            Kernel.Get<ObneNexDisplay>();
            Kernel.Get<ObneNex.Interfaces.IMap>();
            Controller = Kernel.Get<ObneNexController>(new ConstructorArgument("license", License));
            Controller.LoadModules(Splash);
            Splash.Close();
            Controller.MainForm.Show();
            Pump();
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
        /// </summary>
        public static string[] AnswerMessageBoxes(Action action, DialogResult answer = DialogResult.None)
        {
            var texts = new System.Collections.Generic.List<string>();
            using (var timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form box in System.Windows.Forms.Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        var text = box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                        texts.Add(box.Text + ": " + (text == null ? "" : text.GetValue(box)));
                        if (answer != DialogResult.None)
                            box.DialogResult = answer;
                        box.Close();
                    }
                };
                timer.Start();
                action();
            }
            return texts.ToArray();
        }

        public void Dispose()
        {
            AnswerMessageBoxes(() =>
            {
                Controller.MainForm.Close();
                Pump();
            });
            Kernel.Dispose();
        }
    }
}
