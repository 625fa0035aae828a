/*
 * Registers RecordingMergerControl with Ninject, resolvable both as IVisualizer and as its own
 * type.
 */
using Ninject.Modules;
using Core.Visualizers.Interfaces;

namespace Core.Visualizers.RecordingMerger
{
    internal class RecordingMergerModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IVisualizer, RecordingMergerControl>().To<RecordingMergerControl>();
        }
    }
}
