/*
 * Contract for an interactive tool. It receives mouse events from the interaction control and from
 * the map. It also receives feature clicks and double clicks from either source, provided it opts
 * in for the layer and source concerned. The Blocks flags tell the host whether to suppress sphere
 * rotation, feature clicks or map panning for this tool. OnActivate and OnDeactivate mark the
 * start and end of its active period.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Views.Interfaces;
using GeoAPI.Geometries;

namespace ObneNex.Interfaces
{
	public interface ITool
	{
		string Name { get; }

		bool BlocksSphereRotation { get; }
		bool ReceivesEventsWhenInactive { get; }
		bool BlocksFeatureClicks { get; }
		bool BlocksMapPanning { get; }

		ICanProvideYawPitch YawPitchProvider { set; }
		void OnInteractionControlMouseDown(object sender, MouseEventArgs args);
		void OnInteractionControlMouseUp(object sender, MouseEventArgs args);
		void OnInteractionControlMouseMove(object sender, MouseEventArgs args);

		void OnMapMouseDown(IPoint geometry, MouseEventArgs e);
		void OnMapMouseMove(IPoint geometry, MouseEventArgs e);

		#region Feature clicking
	    bool ReceivesFeatureClicksForLayer(ILayer layer, FeatureClickSource source);
	    bool ReceivesFeatureDoubleClicksForLayer(ILayer layer, FeatureClickSource source);
		void OnFeaturesClick(List<ILayerFeature> features, Coordinate clickPoint, MouseButtons button,
                             FeatureClickSource source);
		void OnFeaturesDoubleClick(List<ILayerFeature> features, Coordinate clickPoint,
                                   MouseButtons button, FeatureClickSource source);
		#endregion
		void OnDeactivate();
		void OnActivate();
	}
}
