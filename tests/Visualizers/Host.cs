using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Core.Controllers.AlsaLia;
using Core.Layers.DataProviders;
using Core.Layers.Interfaces;
using Core.Views.OpenGL.LayerRenderers;
using Ninject;
using Ninject.Modules;
using ObneNex.Interfaces;

namespace Tests.Visualizers
{
    /// <summary>
    /// The program's parts that the visualizers are given, joined as the program joins them: the
    /// layer manager, whose layers get their renderers from the renderer manager (here the panorama
    /// view's renderer provider, without its view), the mediator over both, and a kernel that binds them and loads the
    /// visualizer modules. Services that only the application window provides are empty.
    /// </summary>
    internal sealed class Host : IDisposable
    {
        public EditLayerManager LayerManager { get; private set; }
        public LayerRendererManager Renderers { get; private set; }
        public TestMediator Mediator { get; private set; }
        public StandardKernel Kernel { get; private set; }
        public TestTransformations Transformations { get; private set; }

        public Host(params INinjectModule[] modules)
            : this(new OpenGlRendererProvider(null, new View(), null, null, null, null, null, null, new Positions { CurrentPosition = new Core.Utils.Gis.Position() }) { UpdateLayerRenderer = renderer => { } }, modules)
        {
        }

        /// <summary>
        /// With the renderer provider of a real panorama view, for visualizers that take the
        /// view's clicks.
        /// </summary>
        public Host(ILayerRendererProvider view, params INinjectModule[] modules)
        {
            LayerManager = new EditLayerManager();
            Renderers = new LayerRendererManager();
            Renderers.Add(view);
            LayerManager.LayerAddedEvent += (manager, layer) => Renderers.Add(layer);
            LayerManager.LayerRemovedEvent += Renderers.Remove;
            Mediator = new TestMediator(LayerManager, Renderers);
            Transformations = new TestTransformations();

            Kernel = new StandardKernel(new NinjectSettings { LoadExtensions = true });
            Kernel.Bind<IMediator>().ToConstant(Mediator);
            Kernel.Bind<IEditLayerManager, ILayerManager>().ToConstant(LayerManager);
            Kernel.Bind<IAutoFillMethodManager>().ToConstant(new TestAutoFill());
            Kernel.Bind<IScreenToWorldTransformationManager>().ToConstant(Transformations);
            Kernel.Bind<IToolBarsManager>().To<BaseApplication.ToolBarsManager>().InSingletonScope();
            Kernel.Bind<IFeatureSelectionManager>().ToConstant(Empty<IFeatureSelectionManager>());
            Kernel.Bind<Core.Displays.Interfaces.IPlayerControl>().ToConstant(Empty<Core.Displays.Interfaces.IPlayerControl>());
            foreach (var module in modules)
                Kernel.Load(module);
        }

        /// <summary>
        /// An internal module of Core, as the kernel would find it.
        /// </summary>
        public static INinjectModule Module(Type control, string name)
        {
            return (INinjectModule)Activator.CreateInstance(control.Assembly.GetType(name), true);
        }

        /// <summary>
        /// An editable layer in memory holding the given geometries, added to the layer manager.
        /// </summary>
        public EditProviderLayer AddLayer(string name, params IGeometry[] geometries)
        {
            var layer = new EditProviderLayer(new SketchesLayerDataProvider(name));
            foreach (var geometry in geometries)
                layer.New(geometry).Save();
            layer.Commit();
            LayerManager.Add(layer);
            return layer;
        }

        public void Dispose()
        {
            Kernel.Dispose();
        }

        /// <summary>
        /// An object of the interface that does nothing and answers every call with its default.
        /// </summary>
        public static T Empty<T>()
        {
            return (T)new EmptyProxy(typeof(T)).GetTransparentProxy();
        }

        private class EmptyProxy : RealProxy
        {
            public EmptyProxy(Type type) : base(type)
            {
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                var returns = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                object result = returns.IsValueType && returns != typeof(void) ? Activator.CreateInstance(returns) : null;
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }
    }

    /// <summary>
    /// The panorama view's control, which the renderers take the mouse from; nothing is drawn.
    /// </summary>
    internal class View : Core.Views.Interfaces.ICanExposeRenderControl
    {
        private readonly System.Windows.Forms.Control _control = new System.Windows.Forms.Panel();

        public System.Windows.Forms.Control GetRenderControl()
        {
            return _control;
        }
    }

    /// <summary>
    /// The vehicle's position, which the program's player keeps and the renderers read.
    /// </summary>
    internal class Positions : IPositionProvider
    {
        public IPosition CurrentPosition { get; set; }
        public Core.Utils.Types.SerializebleGPSInfo GPSInfo { get; set; }
    }

    /// <summary>
    /// The program's tools manager with no tool chosen: its default tool leaves the view's
    /// drags to the view. Without one, a mouse move that the X server sends to the view (the
    /// pointer under a new window) throws, and Mono then closes every open window.
    /// </summary>
    internal class Tools : IToolsManager
    {
        public event EventHandler ActiveToolChanged { add { } remove { } }
        public System.Collections.ObjectModel.ReadOnlyCollection<ITool> AllTools { get { return new List<ITool>().AsReadOnly(); } }
        public System.Collections.ObjectModel.ReadOnlyCollection<ITool> EventProcessingTools { get { return AllTools; } }
        public ITool ActiveTool { get; set; } = Host.Empty<ITool>();
        public void SetInteractionControl(System.Windows.Forms.Control interactionControl) { }
        public void SetMapControl(IMap map) { }
        public ITool FindTool(string toolName) { return null; }
        public void Deactivate() { }
        public void Deactivate(ITool tool) { }
    }

    internal class TestAutoFill : IAutoFillMethodManager
    {
        private readonly List<AutoFillMethod> _methods = new List<AutoFillMethod>();

        public IEnumerable<AutoFillMethod> RegisteredMethods { get { return _methods; } }

        public void RegisterAutoFillMethod(string name, AutoFillMethodDelegate method, bool newOnly = false)
        {
            _methods.Add(new AutoFillMethod(name, method, newOnly));
        }

        public void RegisterAutoFillMethod(AutoFillMethod method)
        {
            _methods.Add(method);
        }
    }

    /// <summary>
    /// Holds the transformation that turns a view direction into a world point, as the program's
    /// transformation manager does.
    /// </summary>
    internal class TestTransformations : IScreenToWorldTransformationManager
    {
        private IScreenToWorldTransformation _current;

        public event EventHandler CurrentTransformationChanged;

        public IScreenToWorldTransformation CurrentTransformation
        {
            get { return _current; }
            set
            {
                _current = value;
                if (CurrentTransformationChanged != null)
                    CurrentTransformationChanged(this, EventArgs.Empty);
            }
        }

        public IMapScreenToWorldTransformation CurrentMapTransformation { get { return null; } }
    }
}
