namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// The attribute the C# compiler looks for to run a method when the module loads; .NET
    /// Framework 4.8 does not declare it, so the program declares it for itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace ObneNex
{
    /// <summary>
    /// Runs the program's [Telviren.SDK.Build.ModuleInitializer] method when the ObneNex assembly
    /// is loaded, in place of the post-build step that injected it.
    /// </summary>
    internal static class ModuleInitializerHook
    {
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Run()
        {
            ModuleInitializer.Run();
        }
    }
}
