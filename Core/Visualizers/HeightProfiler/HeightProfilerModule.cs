using Core.Visualizers.Interfaces;
using Ninject.Modules;

namespace Core.Visualizers.HeightProfiler
{
    /// <summary>
    /// Registers the height profiler under IVisualizer and its own type; each request builds a new
    /// control.
    /// </summary>
    public class HeightProfilerModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IVisualizer, HeightProfilerControl>().To<HeightProfilerControl>();
        }
    }
}
