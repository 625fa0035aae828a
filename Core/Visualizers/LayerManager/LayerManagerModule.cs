/*
 * Registers LayerManagerControl with Ninject as the type served for both IVisualizer and
 * LayerManagerControl requests.
 */
using Core.Visualizers.Interfaces;
using Ninject.Modules;

namespace Core.Visualizers.LayerManager
{
    public class LayerManagerModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IVisualizer, LayerManagerControl>().To<LayerManagerControl>();
        }
    }
}
