using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using NetTopologySuite.Features;

namespace Core.Layers.Scripting.IronPython
{
    /// <summary>
    /// The outcome of a script run: Succes, or the exception that stopped it.
    /// </summary>
    public class IronPythonResult
    {
        public bool Succes { get; private set; }

        public Exception Exception { get; private set; }

        public IronPythonResult(Exception exception)
        {
            Succes = exception == null;
            Exception = exception;
        }
    }

    /// <summary>
    /// Collects Python code line by line and runs it with IronPython; the script sees the
    /// features as the list "features" and changes them in place.
    /// </summary>
    public class IronPythonBuilder
    {
        private readonly StringBuilder _code = new StringBuilder();

        public void AppendLineCode(string line)
        {
            _code.AppendLine(line);
        }

        public IronPythonResult Execute(IEnumerable<Feature> features)
        {
            try
            {
                var engine = global::IronPython.Hosting.Python.CreateEngine();
                var scope = engine.CreateScope();
                scope.SetVariable("features", features.ToList());
                engine.Execute(_code.ToString(), scope);
                return new IronPythonResult(null);
            }
            catch (Exception e)
            {
                return new IronPythonResult(e);
            }
        }
    }
}
