/*
 * Registers the ortho projection control and its controller with the Ninject kernel.
 */
using Core.Visualizers.Interfaces;
using Ninject.Modules;

namespace Core.Visualizers.OrthoProjection {
    internal class OrthoProjectionModule : NinjectModule {
        public override void Load() {
            // One binding serves both IVisualizer and the concrete type; with the default
            // transient scope each request builds a new control.
            Bind<IVisualizer, OrthoProjectionControl>().To<OrthoProjectionControl>();
            // Singleton scope makes every resolution within the kernel share one controller
            // instance.
            Bind<OrthoProjectionController>().To<OrthoProjectionController>().InSingletonScope();            
        }
    }
}
