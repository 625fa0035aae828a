/*
 * Starts the application. It sets process-wide options and builds a Ninject kernel from the
 * modules. It then shows a splash screen while it checks the license and configures log4net, and
 * resolves the display, tool and click managers, layer manager, map and controller in a fixed
 * order before showing the main form. A failure in the resolving steps is logged, closes the
 * splash and appears in a message box; the finally disposes the kernel when Main returns or
 * throws. CheckLicense and ShowLicenseForm call each other, so the license form reappears until a
 * license reads or the user stops retrying.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using log4net;
using log4net.Config;
using Telviren.Licensing;
using Telviren.Licensing.UI;
using BaseApplication;
using Telviren.SDK.Build;
using ObneNex.Interfaces;
using ObneNex.Tools;
using Core.Utils.Gis;
using Ninject;
using Ninject.Modules;
using Ninject.Parameters;
using Core.Visualizers.LayerManager;
using System.Windows.Forms;
using Core.Visualizers.NClickMeasurement;
using Core.Visualizers.Annotations;
using Core.Visualizers.SurfaceMeasurement;
using Core.Layers.Interfaces;
using Core.Visualizers.HeightProfiler;
using Core.Views.BaseViews;
using Core.Visualizers.IRTracker;
using Core.Views.Interfaces;
using log4net.Appender;
using log4net.Util;

namespace ObneNex
{
    using IMap = ObneNex.Interfaces.IMap;

    public static class Program
    {
        static readonly ILog log = LogManager.GetLogger(typeof(Program));
        [STAThread]
        public static void Main()
        {
            // Adds Dictionary<string,object> to the types that DataSet deserialization accepts for
            // the whole application domain; it must be set before any such deserialization runs.
            Type[] acceptedDataSetTypes = { typeof(Dictionary<string,object>) };
            AppDomain.CurrentDomain.SetData("System.Data.DataSetDefaultAllowedTypes", acceptedDataSetTypes);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.AddMessageFilter(new TypedNumberFilter());
            // Handles exceptions thrown on the UI thread through ShowThreadException.
            Application.ThreadException += ShowThreadException;

            // With LoadExtensions set, Ninject also loads the extension assemblies it finds.
            NinjectSettings ninjectSettings = new NinjectSettings { LoadExtensions = true };
            StandardKernel kernel = new StandardKernel(ninjectSettings);

            try
            {
                // All modules load before anything is resolved, since their bindings decide what
                // each later Get returns.
                kernel.Load(new ObneNexModule());
                kernel.Load(new LayerManagerModule());
                kernel.Load(new IRTrackerModule());
                kernel.Load(new HeightProfilerModule());
                kernel.Load(new AnnotationModule());
                kernel.Load(new NClickMeasurementModule());
                kernel.Load(new ToolsModule());
                
                // Makes relative file paths resolve in the program's folder, whichever directory
                // the process started from.
                Directory.SetCurrentDirectory(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location));

                Splash splash = kernel.Get<Splash>();

                splash.Show();

                // A null license does not stop startup: only the splash name is skipped, and the
                // controller later receives null as its license argument. Exceptions here lie
                // outside the inner try and leave Main after the kernel is disposed.
                License license = CheckLicense(splash);

                if (license != null)
                {
                    splash.SetLicense(license.Name);
                }

                splash.ProgressChanged("Loading logging");

                // A log.config beside this assembly takes precedence; otherwise Configure() reads
                // log4net settings from the application configuration file.
                FileInfo assemblyLocation = new FileInfo(typeof(Program).Assembly.Location);
                FileInfo configFile = new FileInfo(assemblyLocation.Directory.FullName + Path.DirectorySeparatorChar + "log.config");

                if (configFile.Exists)
                {
                    XmlConfigurator.Configure(configFile);
                }
                else
                {
                    XmlConfigurator.Configure();
                }

                try
                {
                    splash.ProgressChanged("Retrieving version");
                    IVersionProvider version = kernel.Get<IVersionProvider>();
                    splash.SetVersion(version.Version);

                    splash.ProgressChanged("Creating the display");
                    ObneNexDisplay display = kernel.Get<ObneNexDisplay>();
                    // When the view cannot expose a render control, the click and tool managers
                    // get no interaction control.
                    ICanExposeRenderControl control = display.View as ICanExposeRenderControl;

                    IToolsManager toolsmanager = kernel.Get<IToolsManager>();
                    IFeatureClickManager clickManager = kernel.Get<IFeatureClickManager>();

                    if (control != null)
                    {
                        clickManager.SetInteractionControl(control.GetRenderControl());
                        toolsmanager.SetInteractionControl(control.GetRenderControl());
                    }
                    
                    splash.ProgressChanged("Creating the layermanager");
                    // Resolved only to create it at this point; the returned object is not kept
                    // here.
                    kernel.Get<IEditLayerManager>();

                    splash.ProgressChanged("Creating the map");
                    var map = kernel.Get<IMap>(); // Because the surfacemeasurement layer initializes itself, it needs a map. So we ask for it in advance.

                    // A null map ends Main without a main form; the finally still disposes the
                    // kernel.
                    if (map == null)
                    {
                        return;
                    }

                    splash.ProgressChanged("Creating the controller and workflow");
                    // The license is bound by parameter name, so the controller's constructor
                    // parameter must stay named "license".
                    ObneNexController controller = kernel.Get<ObneNexController>(new ConstructorArgument("license", license));

                    splash.ProgressChanged("Loading the modules");
                    controller.LoadModules(splash);

                    splash.ProgressChanged("Closing the splashscreen");
                    // The splash closes only after the modules have loaded.
                    splash.Close();
                    
                    controller.ShowMainForm();
                }
                catch (Exception ex)
                {
                    if (log.IsErrorEnabled)
                        log.Error(ex);
                    
                    if (splash != null)
                        splash.Close();
                    
                    MessageBox.Show(ex.ToString(), "ERROR EXCEPTION:" + ex.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            finally
            {
                if (kernel != null)
                    kernel.Dispose();
            }
        }

        /// <summary>
        /// An exception in an event handler shows the exception dialog and the program goes on,
        /// as .NET does when no handler is set; Abort closes the windows and ends the process, also
        /// from within a dialog's message loop. Mono would end it at once.
        /// </summary>
        private static void ShowThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            using (var dialog = new ThreadExceptionDialog(e.Exception))
                if (dialog.ShowDialog() == DialogResult.Abort)
                {
                    Application.Exit();
                    Environment.Exit(0);
                }
        }

        /// <summary>
        /// Returns the license read from the file that License.FindLicenseFile locates. It returns
        /// null when the license tool check fails or no file exists. Corrupt, expired and
        /// other-machine licenses each open the license form with their own message. Only the
        /// expired and other-machine cases pass the file path, so only they can delete the old file
        /// when the user picks another.
        /// </summary>
        public static License CheckLicense(Splash splash)
        {
            if (!LicenseReader.HasLicenseTool)
            {
                MessageBox.Show(string.Format("The license tool \"{0}\" hash does not match the expected value.",
                     Path.GetFileNameWithoutExtension(LicenseReader.LicenseTool)), "License tool error",
                     MessageBoxButtons.OK, MessageBoxIcon.Error);

                return null;
            }

            string licenseFilePath = License.FindLicenseFile();
            if (licenseFilePath == null || !File.Exists(licenseFilePath))
            {
                return null;
            }

            try
            {
                // Exceptions other than the three caught below pass to the caller.
                License license = LicenseReader.ReadLicenseFromFile(licenseFilePath);

                return (license);
            }
            catch (CorruptLicenseException ex)
            {
                // With a hash present, the message ends with it in Base64 for the licenser (bytes
                // 1, 2, 3 give "AQID"); otherwise the exception message is appended.
                return ShowLicenseForm(splash, "Your license file is corrupt. If you believe this to be " +
                    "erroneous, please contact the licenser using the information provided below." +
                    (ex.Hash != null ?
                        Environment.NewLine + Environment.NewLine +
                        "Please supply the licenser with the following error: " + Convert.ToBase64String(ex.Hash) + "." :
                        ex.Message + "."));
            }
            catch (ExpiredLicenseException ex)
            {
                // {0:d} formats the expiry in the current culture's short date pattern.
                return ShowLicenseForm(splash, string.Format("Your license expired on {0:d}. Please renew "
                    + "your license with the licenser using the contact information "
                    + "provided below.", ex.ExpirationDate), licenseFilePath);
            }
            catch (InvalidMachineKeyException)
            {
                return ShowLicenseForm(splash, string.Format("The license found is intended for use on another "
                    + "computer. Please contact the licenser using the information provided "
                    + "below in order to obtain a valid license for this computer. Be sure "
                    + "to provide the licenser with your current machine key. This key is "
                    + "displayed in the text box at the bottom of this window."), licenseFilePath);
            }
        }

        private static License ShowLicenseForm(Splash splash, string message)
        {
            return ShowLicenseForm(splash, message, null);
        }

        /// <summary>
        /// Shows the form modally over the splash. Only Retry with a chosen file leads to another
        /// CheckLicense; any other result returns null.
        /// </summary>
        private static License ShowLicenseForm(Splash splash, string message, string licenseFilePath)
        {
            // licenseFilePath = The path of the license file that was deemed invalid
            LicenseForm licenseForm = new LicenseForm(message);
            DialogResult result = licenseForm.ShowDialog(splash);

            if (result == DialogResult.Retry && !string.IsNullOrEmpty(licenseForm.NewLicenseFilePath))
            {
                // The old file is kept when no path was given or when the new file resolves to the
                // same full path, compared without regard to case.
                if (!string.IsNullOrEmpty(licenseFilePath) &&
                    !Path.GetFullPath(licenseForm.NewLicenseFilePath).Equals(Path.GetFullPath(licenseFilePath), StringComparison.OrdinalIgnoreCase))
                {
                    // The user has opted to select a new license file, so delete the old one
                    // (the one that was deemed invalid)
                    if (File.Exists(licenseFilePath)) File.Delete(licenseFilePath);
                }

                // Retry
                return (CheckLicense(splash));
            }
            else
            {
                // Exit application
                return (null);
            }
        }
    }
}
