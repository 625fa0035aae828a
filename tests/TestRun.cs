using System;

namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// The attribute the C# compiler looks for to run a method when the module loads; .NET
    /// Framework 4.8 does not declare it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace Tests
{
    /// <summary>
    /// Sends console output to nowhere once the runner exits or unloads the tests' application
    /// domain: Mono has closed standard output by then, and several layers write to the console
    /// from their finalizers (an exception there stops the domain's finalization).
    /// </summary>
    internal static class TestRun
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            AppDomain.CurrentDomain.ProcessExit += (s, e) =>
                Console.SetOut(System.IO.TextWriter.Null);
            AppDomain.CurrentDomain.DomainUnload += (s, e) =>
                Console.SetOut(System.IO.TextWriter.Null);
            // Mono's Windows Forms starts GTK+ 2 with its first control; OpenCV's GTK+ 3, loaded
            // before that by a vision test, aborts the process then. The program makes its
            // windows first; so do the tests.
            new System.Windows.Forms.Control().Dispose();
        }
    }
}
