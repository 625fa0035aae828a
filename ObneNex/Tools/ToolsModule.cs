/*
 * Registers with Ninject the tools manager, a tool context and every drawing, navigation,
 * measurement and editing tool, all in singleton scope, so each interface resolves to one shared
 * instance per kernel. Tools are bound to ITool, the type the manager's constructor collects its
 * tools as. The manager finds its default tool by the name "Select", not by the "DefaultTool"
 * binding name.
 */
using ObneNex.Interfaces;
using Ninject.Modules;

namespace ObneNex.Tools
{
	public class ToolsModule : NinjectModule
	{
		public override void Load()
		{
			// A single manager keeps one active-tool state for everything that resolves it.
			Bind<IToolsManager>().To<ToolsManager>().InSingletonScope();
			Bind<IToolContext>().To<ToolContext>().InSingletonScope();

			// new tool instances
			Bind<ITool>().To<Drawing.DrawPointTool>().InSingletonScope();
			// Singleton tools mean the instance the manager activates and deactivates is the one
			// other components receive.
			Bind<ITool>().To<Drawing.DrawLineTool>().InSingletonScope();
			Bind<ITool>().To<Drawing.DrawMultilineTool>().InSingletonScope();
			Bind<ITool>().To<Drawing.DrawPolygonTool>().InSingletonScope();
			Bind<ITool>().To<Drawing.DrawHeightLineTool>().InSingletonScope();
			Bind<ITool>().To<Drawing.DrawArcTool>().InSingletonScope();
			Bind<ITool>().To<Drawing.DrawRectangleTool>().InSingletonScope();
			Bind<ITool>().To<Drawing.DrawGridTool>().InSingletonScope();

			// project tools
			Bind<ITool, Interfaces.Tools.ITelvirenProjectTool>().To<Navigation.TelvirenProjectTool>().InSingletonScope();

			// navigation
			Bind<ITool>().To<Navigation.GotoFrameTool>().InSingletonScope();

			// measurement
			Bind<ITool>().To<Measurement.MeasureLineTool>().InSingletonScope();
			Bind<ITool>().To<Measurement.MeasureHeightTool>().InSingletonScope();
			Bind<ITool>().To<Measurement.MeasureMultilineTool>().InSingletonScope();
			Bind<ITool>().To<Measurement.MeasurePolygonTool>().InSingletonScope();

			// editing
			Bind<ITool>().To<MoveFeatureTool>().InSingletonScope();
			Bind<ITool>().To<MoveFeatureVerticalTool>().InSingletonScope();

			// the tool handling selections and getting information
			Bind<ITool>().To<SelectionTool>().InSingletonScope().Named("DefaultTool");
		}
	}
}
