/*
 * Registers NClickMeasurement with Ninject so it resolves as IVisualizer or as itself.
 */
using Core.Visualizers.Interfaces;
using Ninject.Modules;

namespace Core.Visualizers.NClickMeasurement
{
    public class NClickMeasurementModule : NinjectModule
    {
        public override void Load()
        {
            // One binding serves both service types.
            Bind<IVisualizer, NClickMeasurement>().To<NClickMeasurement>();
        }
    }
}
