/*
 * Ninject module that resolves both IVisualizer and MasterMindControl requests to a
 * MasterMindControl.
 */
namespace Core.Visualizers.MasterMind {
	using Core.Visualizers.Interfaces;
	using Ninject.Modules;

	public class MasterMindModule : NinjectModule {
		public override void Load() {
			// inject dependencies here
			Bind<IVisualizer, MasterMindControl>().To<MasterMindControl>();
		}
	}
}
