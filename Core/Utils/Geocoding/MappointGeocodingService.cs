/*
 * Implements the geocoding interface around a MapPoint ActiveX control field. ReverseGeocode
 * accepts only SRID 4326 points and passes Y as latitude and X as longitude to FindAddress.
 */
using System;
using MapPoint;
using AxMapPoint;
using System.ComponentModel;
using System.Windows.Forms;
using GeoAPI.Geometries;

namespace Core.Utils.Geocoding
{
    public class MappointGeocodingService : IGeocodingService
    {
        private AxMapPoint.AxMappointControl _mapPointControl;

        public GeocodingAddress FindAddress(double lat, double lon)
        {
            return null;
        }

        //-- http://msdn.microsoft.com/en-us/library/bb410424.aspx 

        private void Init()
        {
            _mapPointControl = new AxMapPoint.AxMappointControl();
            ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(AxMappointControl));
            ((ISupportInitialize)(_mapPointControl)).BeginInit();
            ((ISupportInitialize)(_mapPointControl)).EndInit();
            ((Control)_mapPointControl).Name = "axMappointControl1";
            ((AxHost)_mapPointControl).OcxState = ((AxHost.State)(componentResourceManager.GetObject("axMappointControl1.OcxState")));
            //-- Create the map.
            _mapPointControl.NewMap(GeoMapRegion.geoMapEurope);
            _mapPointControl.ActiveMap.MapStyle = GeoMapStyle.geoMapStyleRoadData;
            _mapPointControl.ActiveMap.Saved = true;
        }

        public GeocodingAddress ReverseGeocode(IPoint point)
        {
            // Any spatial reference other than WGS84 (SRID 4326) is rejected with
            // NotImplementedException before any lookup.
            if (point.SRID != 4326)
            {
                //-- can do this when needed. http://en.wikipedia.org/wiki/WGS_84#Datum_transformation 
                throw new NotImplementedException("projection transformations are not supported");
            }
            // Callers receive whatever FindAddress returns for these coordinates.
            return FindAddress(point.Y, point.X);
        }

        public IEnvelope Geocode(string address, IEnvelope bounds)
        {
            throw new NotImplementedException();
        }
    }
}
