/*
 * Runs on module load and throws UnauthorizedAccessException when a different entry assembly loads
 * this one; with no entry assembly the load goes on.
 */
using System;
using System.Reflection;
using Telviren.SDK.Build;

namespace ObneNex
{
    public class ModuleInitializer
    {
        [ModuleInitializer]
        public static void Run()
        {
            var caller = Assembly.GetEntryAssembly();
            var current = Assembly.GetExecutingAssembly();

            // all other should fail
            if (caller != null && caller != current)
                throw new UnauthorizedAccessException("You are not authorized to use this assembly");
        }

    }
}
