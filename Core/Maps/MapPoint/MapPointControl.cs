using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using AxMapPoint;
using Core.Layers.Interfaces;
using MapPoint;
using ObneNex.Interfaces;

namespace Core.Maps.MapPoint
{
    /// <summary>
    /// The map of the main window drawn by an installed Microsoft MapPoint (its ActiveX control).
    /// MapPoint draws its own base map; it keeps no tile cache and has no tile download, no field
    /// of view marker and no layers of this program.
    /// </summary>
    public class MapPointControl : UserControl, IMap
    {
        private AxMappointControl _control;

        public event PointClickedDelegate PointClicked;
        public event PointClickedDelegate PointMoved;
        public event MouseEventHandler MapClick;
        public event MouseEventHandler MapDoubleClick;
        public event BaseLayerChangedDelegate BaseLayerChanged;

        public string BaseLayer { get; set; }

        public Envelope Extent { get; set; }

        public IPoint Center { get; set; }

        /// <summary>Creates the MapPoint control with a road map of Europe.</summary>
        public void Init()
        {
            _control = new AxMappointControl { Dock = DockStyle.Fill };
            Controls.Add(_control);
            _control.NewMap(GeoMapRegion.geoMapEurope).MapStyle = GeoMapStyle.geoMapStyleRoadData;
            BaseLayer = "MapPoint";
        }

        public void Close()
        {
            if (_control != null)
            {
                _control.ActiveMap.Saved = true;
                _control.Dispose();
                _control = null;
            }
        }

        public List<string> GetSupportedBaseLayers()
        {
            return new List<string> { "MapPoint" };
        }

        /// <summary>MapPoint has no tiles to download.</summary>
        public ITileDownloader GetTileDownloader(Envelope extent)
        {
            throw new NotImplementedException("MapPoint has no map tiles to download.");
        }

        public void ShowFovMarker(IPoint point, double travelCourse, double viewAzimuth, double viewFov)
        {
            Center = point;
        }

        public void AddPathToCache(string path)
        {
        }

        public void RemovePathFromCache(string path)
        {
        }

        public void MeasurementModeChanged(object sender, IMeasurementModeChangedEventArgs args)
        {
        }

        /// <summary>MapPoint gives no world position for a screen point: null.</summary>
        public Coordinate ScreenToWorld(Point screenPoint)
        {
            return null;
        }

        public List<ILayerFeature> QueryLayers(Point location, IEnumerable<ILayer> layers)
        {
            return new List<ILayerFeature>();
        }
    }
}
