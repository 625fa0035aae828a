/*
 * Configures the shared Ladybug context while holding its lock. It writes an embedded config
 * resource to a temporary file so the library can load it by path, then deletes the file. After
 * that it sets GPU color processing, the output image selection and the display window. A failure
 * is traced and clears the initialized flag, so the next Initialize call tries the whole setup
 * again.
 */
using System;
using System.IO;
using Core.Utils.LadyBug;
using ObneNex.Interfaces;

namespace ObneNex.Ladybug
{
    internal class LadybugGLInitializer : IGLInitializer
    {
        /// <summary>
        /// Source of the locked context; Initialize disposes the handle it gets, which releases the
        /// lock when the block ends.
        /// </summary>
        private readonly ILadybugContextProvider _ladybugContextProvider;
        private bool _initialized;

        public LadybugGLInitializer(ILadybugContextProvider ladybugContextProvider)
        {
            _ladybugContextProvider = ladybugContextProvider;
        }

        /// <summary>
        /// The flag is set before any work and all exceptions below are caught. After the first
        /// call, later calls return at once unless configuration failed, in which case it is tried again.
        /// </summary>
        public void Initialize()
        {
            if (_initialized)
            {
                return;
            }

            _initialized = true;

            using (var contextHandle = _ladybugContextProvider.LockContext())
            {
                var context = contextHandle.Context;

                try
                {
                    // GetTempFileName creates an empty file with a unique name; the resource
                    // stream is then copied over it.
                    var configPath = Path.GetTempFileName();
                    using (var rd = typeof(LadybugGLInitializer).Assembly.GetManifestResourceStream("ObneNex.Resources.ladybugconfig.txt"))
                    {
                        using (var fs = File.Open(configPath, FileMode.Create, FileAccess.Write, FileShare.Read))
                        {
                            rd.CopyTo(fs);
                        }
                    }
                    Core.Utils.LadyBug.Ladybug.LoadConfig(context, configPath);
                    // The temp file is deleted only after LoadConfig returns. If LoadConfig
                    // throws, the catch block runs and this delete is skipped.
                    File.Delete(configPath);

                    Core.Utils.LadyBug.Ladybug.SetColorProcessingMethod(context, LadybugColorProcessingMethod.LADYBUG_HQLINEAR_GPU);
                    // The mask value is passed to the library unchanged.
                    Core.Utils.LadyBug.Ladybug.ConfigureOutputImages(context, 0x7FC0);
                    Core.Utils.LadyBug.Ladybug.SetDisplayWindow(context);
                }
                catch (Exception e)
                {
                    // Resetting the flag lets a later call retry; the context lock is still
                    // released by the using block.
                    _initialized = false;
                    System.Diagnostics.Trace.TraceError(e.ToString());
                }
            }

        }
    }
}
