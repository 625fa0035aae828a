/*
 * Routes map and sphere-control clicks to the tools that want features from the clicked layers.
 * Map clicks are subscribed in the constructor, while sphere clicks only flow once
 * SetInteractionControl attaches a control. Every click goes through ProcessMouseClick. It picks
 * the layers any event-processing tool wants and queries features once with a source-specific
 * query method. It then hands each tool only the features from its own layers, through the click
 * or double-click callback.
 */
using Core.Layers.Interfaces;
using Core.Utils.Gis;
using GeoAPI.Geometries;
using ObneNex.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;


namespace ObneNex.Managers
{
    internal class FeatureClickManager : IFeatureClickManager
    {
        private readonly IToolsManager _toolsManager;
        private readonly IMap _map;
        private readonly ILayerManager _layerManager;
        private readonly IScreenToFeaturesProvider _screenToFeaturesProvider;
        private readonly IScreenToWorldTransformationManager _transformationManager;

        public FeatureClickManager(IToolsManager toolsManager, IMap map, ILayerManager layerManager,
           IScreenToFeaturesProvider screenToFeaturesProvider, IScreenToWorldTransformationManager transformationManager)
        {
            _layerManager = layerManager;
            _toolsManager = toolsManager;
            _map = map;
            _screenToFeaturesProvider = screenToFeaturesProvider;
            _transformationManager = transformationManager;

            map.MapClick += OnMapClicked;
            map.MapDoubleClick += OnMapDoubleClick;
        }

        /// <summary>
        /// Lets ProcessMouseClick query either surface the same way. The out coordinate carries the
        /// world position of the click when the source can supply one.
        /// </summary>
        private delegate List<ILayerFeature> QueryMethod(Point point, List<ILayer> layers, out Coordinate coordinate);

        private void OnMapDoubleClick(object sender, MouseEventArgs e)
        {
            ProcessMouseClick(FeatureClickSource.Map, e, QueryMapLayers, InvokeDoubleClickEventForTool);
        }

        private void OnMapClicked(object sender, MouseEventArgs e)
        {
            ProcessMouseClick(FeatureClickSource.Map, e, QueryMapLayers, InvokeClickEventForTool);
        }

        private void OnSphereControlMouseDoubleClick(object sender, MouseEventArgs e)
        {
            ProcessMouseClick(FeatureClickSource.Sphere, e, GetFeaturesUnderSpherePoint, InvokeDoubleClickEventForTool);
        }

        private void OnSphereControlMouseClick(object sender, MouseEventArgs e)
        {
            ProcessMouseClick(FeatureClickSource.Sphere, e, GetFeaturesUnderSpherePoint, InvokeClickEventForTool);
        }

        private List<ILayerFeature> QueryMapLayers(Point location, List<ILayer> layers, out Coordinate coordinate)
        {
            // Converts the screen point with the current map transformation, so tools get a world
            // coordinate alongside the features.
            coordinate = _transformationManager.CurrentMapTransformation.ScreenToWorld(location);
            return _map.QueryLayers(location, layers);
        }

        private List<ILayerFeature> GetFeaturesUnderSpherePoint(Point location, List<ILayer> layers, out Coordinate coordinate)
        {
            // The sphere query yields no world coordinate, so tools receive null for sphere
            // clicks.
            coordinate = null;
            return _screenToFeaturesProvider.GetFeaturesUnderSpherePoint(location, layers).ToList();
        }

        private void ProcessMouseClick(FeatureClickSource source, MouseEventArgs e, QueryMethod queryMethod, Action<ITool, List<ILayerFeature>, Coordinate, MouseButtons, FeatureClickSource> callback)
        {
            // When the active tool blocks feature clicks, no tool is notified, including the other
            // event-processing tools.
            if (_toolsManager.ActiveTool.BlocksFeatureClicks)
            {
                return;
            }

            //Find which attached tools should receive this event
            List<ITool> tools = _toolsManager.EventProcessingTools.ToList();

            //Get which attached tools wants to know about features from any these layers and return them
            List<ILayer> layers = _layerManager.CopyLayers().Where(layer => tools.Any(tool => tool.ReceivesFeatureClicksForLayer(layer, source))).ToList();

            //Find features from the above layers
            Coordinate coordinate;
            // One query covers the union of wanted layers. Example: if tool T1 wants layers A and
            // B and T2 only B, the query runs over A and B. T1 then gets features from A and B,
            // and T2 only those from B.
            List<ILayerFeature> features = queryMethod(e.Location, layers, out coordinate);

            //For each tool should recive featuers find the layers they specifically want to know about
            foreach (ITool tool in tools)
            {
                // Each tool's interest is asked again per layer, so a tool only sees layers it
                // accepts for this click source.
                List<ILayer> layersForTool = layers.Where(x => tool.ReceivesFeatureClicksForLayer(x, source)).ToList();
                //Now get all the features from specific layers for this tool
                List<ILayerFeature> featuresFromLayersForTool = features.Where(x => layersForTool.Contains(x.Layer)).ToList();

                // Tools whose layers yielded nothing are skipped, so a callback always receives at
                // least one feature.
                if (featuresFromLayersForTool.Count > 0)
                    callback(tool, featuresFromLayersForTool, coordinate, e.Button, source);
            }
        }

        private void InvokeClickEventForTool(ITool tool, List<ILayerFeature> features, Coordinate clickPoint, MouseButtons button, FeatureClickSource source)
        {
            tool.OnFeaturesClick(features, clickPoint, button, source);
        }

        private void InvokeDoubleClickEventForTool(ITool tool, List<ILayerFeature> features, Coordinate clickPoint, MouseButtons button, FeatureClickSource source)
        {
            tool.OnFeaturesDoubleClick(features, clickPoint, button, source);
        }

        /// <summary>
        /// Sends this control's clicks through the sphere query path. Each call adds another pair
        /// of handlers to the given control.
        /// </summary>
        public void SetInteractionControl(Control control)
        {
            control.MouseClick += OnSphereControlMouseClick;
            control.MouseDoubleClick += OnSphereControlMouseDoubleClick;
        }
    }
}
