using System;

namespace Telviren.SDK.Build
{
    /// <summary>
    /// Marks the static method that runs when its assembly loads. It is a plain marker: the
    /// program's build calls the marked method from the assembly's module initializer.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public sealed class ModuleInitializerAttribute : Attribute
    {
    }
}
