/*
 * A factory is exported to the composition container and creates a GeoCoding script over an
 * editable main layer. Init wraps that layer in an EditFeatureWriter and copies each feature's
 * geometry, with an empty attribute table, into an in-memory provider layer. It then reads from
 * that copy and acts as its own writer. Write pairs features by position: the nth feature written
 * selects the nth feature of the edit layer. That feature's centroid is sent to the Google Maps
 * geocoding API by location, and the first formatted address is stored as "Address". Dispose
 * rebuilds the layer's attribute definitions and then disposes the writer.
 */
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Layers.IO.Writers;
using Core.Layers.IO.Readers;
using Core.Layers.DataProviders;
using Core.Layers;
using Core.Utils.Gis;
using Telviren.SDK;
using ObneNex.Interfaces;
using Microsoft.Scripting;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using ScintillaNET;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Forms;
using GoogleMapsApi.Entities.Geocoding.Response;
using GoogleMapsApi.Entities.Geocoding.Request;
using GoogleMapsApi;

using GeoAPI.Geometries;

namespace Core.Layers.IO.Scripts
{
    [Export(typeof(ILayerScriptFactory))]
    public class GeocodingScriptFactory : ILayerScriptFactory
    {
        #region ILayerScriptFactory Members

        public string Name
        {
            get { return "Geocoding"; }
        }

        public string Description
        {
            get { return "Geocoding"; }
        }

        public LayerScriptType Type
        {
            get { return LayerScriptType.UPDATE; }
        }

        public IEnumerable<LayerScriptInputLayerDescription> AdditionalLayers
        {
            get
            {
                // No additional input layers are asked for, so only the main layer is configured.
                return new List<LayerScriptInputLayerDescription>(); 
            }
        }

        public ILayerScript GetScript(ILayerScriptSettings settings)
        {
            // The constructor runs Init at once, so the settings must already hold the main layer
            // when GetScript is called.
            return new GeoCoding(settings);
        }

        public ILayerScriptSettings CreateSettings()
        {
            return new LayerScriptSettings();
        }

        public LayerScriptInputLayerDescription MainLayer
        {
            // The main layer must be an IEditLayer, because Init casts settings.MainLayer to that
            // type.
            get { return new LayerScriptInputLayerDescription("Layer", typeof(IEditLayer)); }
        }

        public void SetupGUI(ILayerScriptConfigurationGUISetupContext context)
        {
        }

        #endregion
    }

    public class GeoCoding : ILayerScript, IFeatureWriter
    {
        private EditFeatureWriter _editWriter;
        StaticLayerDataProvider _staticLayerData;
        ProviderLayer _providerLayer;

        public IFeatureReader Reader { get; private set; }
        public IFeatureWriter Writer { get; private set; }
        public override string ToString()
        {
            return "Script::ReverseGeoCoding";
        }
        public ILayerScriptSettings Settings{ get; private set; }
        /// <summary>
        /// This is a position counter into the edit layer's features. It starts at 0 and is never
        /// reset, so it keeps counting across every Write call on this instance.
        /// </summary>
        private Int32 _index;
        #region IFeatureWriter Members
        public void Write(IEnumerable<Feature> features)
        {
            foreach (var item in features)
            {
                // Only the position of each incoming item matters, not its content. With 3 layer
                // features, a fourth written item fails the bounds check and is skipped, but
                // _index still advances.
                if (_index < _editWriter.Layer.FeatureCollection.Features.Count && _index >= 0)
                    FindAddresses(_editWriter.Layer.FeatureCollection.Features.ElementAt(_index));
                _index++;
            }
        }

        #endregion
        /// <summary>
        /// The getters always return null and the setters discard the value, so progress and
        /// completion handlers set here have no effect.
        /// </summary>
        public System.ComponentModel.ProgressChangedEventHandler ProgressChanged
        { get { return null; } set {  } }

        public System.EventHandler ScriptCompleted
        { get { return null; } set {  } }

        public void Init(ILayerScriptSettings settings)
        {
            Settings = settings;
            _editWriter = new EditFeatureWriter((IEditLayer)settings.MainLayer);
            _editWriter.SetMergeType(EditFeatureWriter.MergeType.HOMOGENEOUS);
            var fs = new List<Feature>();
            foreach (var item in _editWriter.Layer.FeatureCollection.Features)
                fs.Add(new Feature(item.Geometry.Copy(), new AttributesTable()));
            // The copy is declared as WGS84, which matches the Epsg this script reports.
            _staticLayerData = new StaticLayerDataProvider("ProgressLayer", EPSG.WGS84.ToString(), fs);
            _providerLayer = new ProviderLayer(_staticLayerData);
            _providerLayer.Refresh();
            Reader = ReaderProvider.Get(_providerLayer);
            // Because Writer is this, the features read from the copy come back into Write.
            Writer = this;
        }

        public EPSG Epsg
        {
            get { return EPSG.WGS84; }
        }

        public void FindAddresses(Feature f)
        {
            // The centroid gives one point for any geometry type. Under WGS84, Y is latitude and X
            // is longitude.
            var lat = f.Geometry.Centroid.Coordinate.Y;
            var lon = f.Geometry.Centroid.Coordinate.X;
            var request = new GeocodingRequest
            {
                Location = new GoogleMapsApi.Entities.Common.Location(lat, lon),
            };
            var response = GoogleMaps.Geocode.Query(request);
            // Only the first result is kept. An empty result leaves the feature without an Address
            // attribute.
            if (response.Results.Any())
                f.Attributes.AddAttribute("Address", response.Results.First().FormattedAddress);
        }


        public void Dispose()
        {
            if (_editWriter != null)
            {
                // The attribute definitions are rebuilt so that the Address attributes added
                // during Write become part of the layer's definitions.
                if (_editWriter.Layer is IAbstractLayer)
                    (_editWriter.Layer as IAbstractLayer).ForceRebuildAttributeDefinitions();
                _editWriter.Dispose();
            }
        }

        public GeoCoding(ILayerScriptSettings settings)
        {
            Init(settings);
        }
        #region IFeatureWriter Members


        public void MergeAttributeDefinitions(IEnumerable<KeyValuePair<String, Type>> attributeDefinitions)
        {
        }

        #endregion
    }
}
