using System.Collections.Generic;
using System.Drawing;
using Core.Layers.Interfaces;
using GeoAPI.Geometries;
using ObneNex.Interfaces;

namespace ObneNex.Interfaces
{
    public delegate void PointClickedDelegate(IPoint geometry, System.Windows.Forms.MouseEventArgs e);

    /// <summary>
    /// Map view contract; click events report positions in world coordinates.
    /// </summary>
    public interface IMap
    {
		event PointClickedDelegate PointClicked;
		/// <summary>
		/// PointMoved shares the PointClicked signature, so one handler can serve both.
		/// </summary>
		event PointClickedDelegate PointMoved;

		/// <summary>
		/// MapClick and MapDoubleClick carry raw mouse data with no world point.
		/// </summary>
		event System.Windows.Forms.MouseEventHandler MapClick;
		event System.Windows.Forms.MouseEventHandler MapDoubleClick;

		event BaseLayerChangedDelegate BaseLayerChanged;

		// The selected map base layer
		string BaseLayer { get; set; }
		
		// The map's current extent
		Envelope Extent { get; set; }

		// The map's current center
		IPoint Center { get; set; }

		// Initialize the map
    	void Init();

		// When the map is closed
    	void Close();

		/// <summary>
		/// Returns a list of supported base layer names
		/// </summary>
    	List<string> GetSupportedBaseLayers();

		/// <summary>
		/// Get a tile downloader for the the current base layer and 
		/// for the given extent
		/// </summary>
    	ITileDownloader GetTileDownloader(Envelope extent);
		
		/// <summary>
		/// Show's an FOV marker (an icon with the fieldofview displayed behind it
		/// location
		/// </summary>
		/// <param name="point">The camera location</param>
		/// <param name="travelCourse">The camera travel course</param>
		/// <param name="viewAzimuth">The view azimuth</param>
		/// <param name="viewFov">The view FOV/angle</param>
    	void ShowFovMarker(IPoint point, double travelCourse, double viewAzimuth, double viewFov);

		/// <summary>
		/// Adds a path to the tile cache
		/// This function is called when a .hrs file is opened,
		/// then the map can look for the map.xml file within the .hrs
		/// directory and TMS tiles to display
		/// </summary>
		/// <param name="path">The path to the .hrs file</param>
    	void AddPathToCache(string path);

		/// <summary>
		/// Removes the given path from the tile cache
		/// </summary>
		/// <param name="path">The path to remove</param>
    	void RemovePathFromCache(string path);

    	/// <summary>
    	/// The event that is interfaced to be called from the measurement manager or an object with that type of event
    	/// </summary>
    	/// <param name="sender">The one that invokes the measurement mode change</param>
    	/// <param name="args">The new measurement mode</param>
    	void MeasurementModeChanged(object sender, IMeasurementModeChangedEventArgs args);

        /// <summary>
        /// Unproject a screen coordinate to world coordinate
        /// </summary>
        /// <param name="screenPoint">The screen coordinate</param>
        Coordinate ScreenToWorld(Point screenPoint);

        /// <summary>
        /// Query all layers at a specific location
        /// </summary>
        /// <param name="location">The world location to search for</param>
        /// <param name="layers">The layers to query</param>
        /// <returns>A descriptive list of features under location</returns>
        List<ILayerFeature> QueryLayers(Point location, IEnumerable<ILayer> layers);
    }
}
