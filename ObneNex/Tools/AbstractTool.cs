/*
 * Base for map tools: it copies the services from an IToolContext into protected properties once,
 * at construction. It also provides no-op event handlers and blocking flags that all default to
 * false, so a subclass overrides only what it handles. Helpers cover hit-testing a screen point,
 * reading the current camera position, and ending the tool through the tools manager.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Views.Interfaces;
using GeoAPI.Geometries;
using ObneNex.Interfaces;

namespace ObneNex.Tools
{
    /// <summary>
    /// Base implementation of <see cref="ITool"/>
    /// </summary>
    public abstract class AbstractTool : ITool
    {
        /// <summary>
        /// Kept private; subclasses end themselves only through Deactivate.
        /// </summary>
        private IToolsManager _toolsManager;
        public string Name { get; private set; }

        /// <summary>
        /// All blocking flags default to false; a derived tool overrides one to claim that
        /// interaction.
        /// </summary>
        public virtual bool BlocksSphereRotation
        {
            get { return false; }
        }

        /// <summary>
        /// False by default, so a tool gets no events while another tool is active unless it
        /// overrides this.
        /// </summary>
        public virtual bool ReceivesEventsWhenInactive
        {
            get { return false; }
        }

        public virtual bool BlocksFeatureClicks
        {
            get { return false; }
        }

        public virtual bool BlocksMapPanning
        {
            get { return false; }
        }

        protected IFeatureSelectionManager SelectionManager { get; private set; }
        protected ICursorManager CursorManager { get; private set; }
        protected IPositionProvider PositionProvider { get; private set; }
        protected IScreenToWorldTransformation ScreenToWorldTransformation { get; private set; }
        protected IScreenToWorldTransformationManager ScreenToWorldTransformationManager { get; private set; }
        protected IScreenToFeaturesProvider ScreenToFeaturesProvider { get; private set; }
        protected ILayerManager LayerManager { get; private set; }
        protected IInMeterOptionsProvider OptionsProvider { get; private set; }
        protected INavigationManager NavigationManager { get; private set; }
        /// <summary>
        /// The only service not taken from the context, so it stays null until set from outside;
        /// AbstractDrawTool checks for null before using it.
        /// </summary>
        public ICanProvideYawPitch YawPitchProvider { protected get; set; }

        /// <summary>
        /// Each service is read from the context once here, and the tool keeps these references for
        /// its lifetime.
        /// </summary>
        protected AbstractTool(string name, IToolContext context)
        {
            Name = name;
            SelectionManager = context.SelectionManager;
            CursorManager = context.CursorManager;
            PositionProvider = context.PositionProvider;
            ScreenToWorldTransformation = context.ScreenToWorldTransformation;
            ScreenToFeaturesProvider = context.ScreenToFeaturesProvider;
            LayerManager = context.LayerManager;
            OptionsProvider = context.OptionsProvider;
            NavigationManager = context.NavigationManager;
            ScreenToWorldTransformationManager = context.ScreenToWorldTransformationManager;
            _toolsManager = context.ToolsManager;
        }

        public virtual void OnInteractionControlMouseDown(object sender, MouseEventArgs e)
        {
        }

        public virtual void OnInteractionControlMouseUp(object sender, MouseEventArgs args)
        {
        }

        public virtual void OnInteractionControlMouseMove(object sender, MouseEventArgs args)
        {
        }
        
        /// <summary>
        /// Hit-tests against the sphere view at a screen point; the move tool uses this for both
        /// hover and drag start.
        /// </summary>
        protected IEnumerable<ILayerFeature> GetFeaturesUnderPoint(Point point)
        {
            return ScreenToFeaturesProvider.GetFeaturesUnderSpherePoint(point);
        }

        /// <summary>
        /// Read on every call, so callers get the camera position at that moment.
        /// </summary>
        protected IPosition GetCurrentPosition()
        {
            return PositionProvider.CurrentPosition;
        }

        public virtual void OnDeactivate()
        {
        }

        public virtual void OnActivate()
        {
        }

        public virtual void OnMapMouseDown(IPoint geometry, MouseEventArgs e)
        {
        }

        public virtual void OnMapMouseMove(IPoint geometry, MouseEventArgs e)
        {
        }

        public virtual void OnFeaturesClick(List<ILayerFeature> features, Coordinate clickPoint, MouseButtons button, FeatureClickSource source)
        {
        }

        public virtual void OnFeaturesDoubleClick(List<ILayerFeature> features, Coordinate clickPoint, MouseButtons button, FeatureClickSource source)
        {
        }

        /// <summary>
        /// A tool receives no feature clicks for any layer unless it overrides this.
        /// </summary>
        public virtual bool ReceivesFeatureClicksForLayer(ILayer layer, FeatureClickSource source)
        {
            return false;
        }

        public virtual bool ReceivesFeatureDoubleClicksForLayer(ILayer layer, FeatureClickSource source)
        {
            return false;
        }

        /// <summary>
        /// Hands deactivation to the tools manager rather than changing any state here.
        /// </summary>
        protected void Deactivate()
        {
            _toolsManager.Deactivate();
        }

    }
}
