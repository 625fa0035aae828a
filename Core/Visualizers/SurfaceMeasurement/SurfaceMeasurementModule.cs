/*
 * Binds the control as an IVisualizer and as itself, and the controller as a singleton shared by
 * every control.
 */
using System.CodeDom;
using Core.Visualizers.Interfaces;
using Ninject.Modules;

namespace Core.Visualizers.SurfaceMeasurement
{
    public class SurfaceMeasurementModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IVisualizer, SurfaceMeasurementControl>().To<SurfaceMeasurementControl>();
            Bind<SurfaceMeasurementController>().To<SurfaceMeasurementController>().InSingletonScope();
        }
    }
}
