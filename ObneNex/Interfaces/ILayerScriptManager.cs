/*
 * Lists the available layer script factories.
 */
using System.Collections.Generic;

namespace ObneNex.Interfaces
{
    public interface ILayerScriptManager
    {
        IEnumerable<ILayerScriptFactory> ScriptFactories { get; }
    }
}
