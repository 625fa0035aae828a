/*
 * Configures the Ninject kernel for the application by binding service interfaces to their
 * implementations. Most bindings are singletons. Where several types are listed in one Bind call
 * they share one instance, so code asking for AlsaLia or IObneNexController gets the same
 * controller. A few bindings build their object through a factory method, and those without a
 * scope hand out a new object on every request.
 */
using BaseApplication;
using Core.Controllers.AlsaLia;
using Core.Displays.Interfaces;
using Core.Layers.Interfaces;
using Core.Maps.SMap;
using Core.Views.OpenGL;
using Core.Visualizers.Interfaces;
using Telviren.Licensing;
using ObneNex.Interfaces;
using ObneNex.Ladybug;
using ObneNex.Managers;
using ObneNex.Providers;
using ObneNex.Utility;
using Ninject;
using Ninject.Modules;

namespace ObneNex
{
    class ObneNexModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IObneNexDisplay, IPlayerControl, ObneNexDisplay, IGraphicsContextProvider>().To<ObneNexDisplay>().InSingletonScope();
            
            Bind<IInMeterOptionsProvider>().To<InMeterOptionsProvider>().InSingletonScope();

            Bind<IEditLayerManager, EditLayerManager, ILayerManager>().To<EditLayerManager>().InSingletonScope();
            Bind<IVersionProvider>().To<VersionProvider>().InSingletonScope();
            Bind<IVisualizersManager>().To<VisualizersManager>().InSingletonScope();
            Bind<IToolBarsManager>().To<ToolBarsManager>().InSingletonScope();
            Bind<IPositionProvider>().To<PositionProvider>().InSingletonScope();
            Bind<IScreenToFeaturesProvider>().To<ScreenToFeaturesProvider>().InSingletonScope();
            Bind<IFeatureClickManager>().To<FeatureClickManager>().InSingletonScope();
            // Also registered under the base AlsaLia type, so dependencies typed against the base
            // controller receive the same ObneNexController.
            Bind<AlsaLia, ObneNexController, IAlsaLia, IObneNexController>().
                To<ObneNexController>().InSingletonScope();

            // Created by MapFactory.CreateMap on first request and then cached.
            Bind<IMap>().ToMethod(MapFactory.CreateMap).InSingletonScope();

            // Resolving License resolves the Splash singleton and runs Program.CheckLicense with
            // it; singleton scope makes the check run once per kernel, on first request.
            Bind<License>().ToMethod(c => Program.CheckLicense(c.Kernel.Get<Splash>())).InSingletonScope();

            Bind<Splash>().ToSelf().InSingletonScope();
            
            Bind<IMediator, Mediator>().To<Mediator>().InSingletonScope();
            Bind<IKeyboardManager>().To<KeyboardManager>().InSingletonScope();

            Bind<IFeatureSelectionManager>().To<FeatureSelectionManager>().InSingletonScope();
            Bind<IFeatureSelectionGroupManager>().To<FeatureSelectionGroupManager>().InSingletonScope();

            Bind<IMeasurementManager>().To<ToolBasedMeasurementManager>().InSingletonScope();

            Bind<ILayerRendererManager>().To<LayerRendererManager>().InSingletonScope();

            Bind<INavigationManager>().To<NavigationManager>().InSingletonScope();

            Bind<ICursorManager>().To<CursorManager>().InSingletonScope();
            
            Bind<ILayerEntitiesManager>().To<LayerEntitiesManager>().InSingletonScope();
            
            Bind<IAutoFillMethodManager>().To<AutoFillMethodManager>().InSingletonScope();
            
            Bind<IModulesManager>().To<ModulesManager>().InSingletonScope();

            Bind<IFeatureAttributesFormManager>().To<FeatureAttributesFormManager>().InSingletonScope();

            Bind<IRecordingInfoProvider>().To<RecordingInfoProvider>().InSingletonScope();

            Bind<IScreenCaptureProvider, ScreenCaptureProvider>().To<ScreenCaptureProvider>().InSingletonScope();

            // No scope is given, so each request builds a new SharpMapControl; GenericView and the
            // workflow service provider below behave the same way.
            Bind<SharpMapControl>().To<SharpMapControl>();

            Bind<IScreenToWorldTransformationManager, ScreenToWorldTransformationManager>().To<ScreenToWorldTransformationManager>().InSingletonScope();

            // Not cached: each request reads the Wrapper property of the singleton
            // ScreenToWorldTransformationManager at that moment.
            Bind<IScreenToWorldTransformation>().ToMethod(c => c.Kernel.Get<ScreenToWorldTransformationManager>().Wrapper);

            Bind<WorkFlow.Interfaces.IWorkflowServiceProvider>().To<WorkflowServiceProvider>();

            Bind<IGLInitializer>().To<LadybugGLInitializer>().InSingletonScope();

            Bind<ILadybugContextProvider>().To<LadybugContextProvider>().InSingletonScope();

            Bind<GenericView>().To<GenericView>();
        }
    }
}
