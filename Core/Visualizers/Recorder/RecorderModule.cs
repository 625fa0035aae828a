/*
 * Registers RecorderControl with Ninject so the container can construct it.
 */
using Ninject;
using Ninject.Modules;

namespace Core.Visualizers.Recorder
{
  class RecorderModule : NinjectModule
  {
    public override void Load()
    {
      this.Bind<RecorderControl>().To<RecorderControl>();
    }
  }
}
