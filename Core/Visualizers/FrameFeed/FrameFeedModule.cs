/*
 * Ninject module that makes resolving IVisualizer or FrameFeedControl produce a FrameFeedControl
 * through one shared binding.
 */
using Core.Visualizers.Interfaces;
using Ninject.Modules;

namespace Core.Visualizers.FrameFeed
{
    public class FrameFeedModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IVisualizer, FrameFeedControl>().To<FrameFeedControl>();
        }
    }
}
