using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Core.Visualizers.Interfaces;
using Core.Visualizers.IRTracker;
using Ninject;
using Xunit;

namespace Tests.Visualizers
{
    [Collection("Visualizers")]
    public class IRTrackerTests : VisualizerTest
    {
        [DllImport("libc", SetLastError = true)]
        private static extern int posix_openpt(int flags);

        [DllImport("libc")]
        private static extern int grantpt(int fd);

        [DllImport("libc")]
        private static extern int unlockpt(int fd);

        [DllImport("libc")]
        private static extern IntPtr ptsname(int fd);

        [DllImport("libc")]
        private static extern int close(int fd);

        /// <summary>
        /// A pseudo terminal: a device that looks like a port but is no serial port.
        /// </summary>
        private static int OpenPseudoTerminal(out string device)
        {
            int master = posix_openpt(2 | 256); // O_RDWR | O_NOCTTY
            Assert.True(master >= 0, "no pseudo terminal");
            grantpt(master);
            unlockpt(master);
            device = Marshal.PtrToStringAnsi(ptsname(master));
            return master;
        }

        /// <summary>
        /// The tracker panel comes from its module and opens; starting it on a port that cannot
        /// be opened as a serial port (a pseudo terminal: Mono's serial port cannot set its modem
        /// lines) is refused with a message, the port list stays usable and no tracker runs.
        /// </summary>
        [Fact]
        public void StartingOnAPortThatCannotBeOpenedIsRefused()
        {
            var mediator = new TestMediator(null);
            var kernel = new StandardKernel(new NinjectSettings { LoadExtensions = true });
            kernel.Bind<Core.Layers.Interfaces.IMediator>().ToConstant(mediator);
            kernel.Load(new IRTrackerModule());

            string device;
            int terminal = OpenPseudoTerminal(out device);
            var control = (IRTrackerControl)kernel.Get<IVisualizer>();
            try
            {
                using (var form = Ui.Show(control))
                {
                    control.Init();
                    var ports = Ui.Field<ComboBox>(control, "cmbPortNumbers");
                    ports.Items.Add(device);
                    ports.SelectedItem = device;
                    var messages = new System.Collections.Generic.List<string>();
                    Ui.AnswerMessageBox(DialogResult.OK, messages);
                    Ui.Field<Button>(control, "btnStartStop").PerformClick();
                    Assert.Contains("invalid port!", Assert.Single(messages));

                    Assert.True(ports.Enabled);
                    Assert.Null(Ui.Field<Tracker>(control, "_tracker"));
                    Assert.Empty(mediator.ViewDirections);
                    control.Close();
                }
            }
            finally
            {
                close(terminal);
            }
        }
    }
}
