/*
 * The script reads features from the main layer, turns each one into new features with the
 * generator held in GeometryScriptSettings, and writes those into the "Destination" edit layer.
 * Init must run before Write, because it sets the reader, the writer and the generator. The
 * constructor calls Init. Dispose rebuilds the destination's attribute definitions and disposes
 * the writer.
 */
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Layers.IO.Readers;
using Core.Layers.IO.Writers;
using Core.Layers.IO.Scripts;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Core.Utils.Gis;
using NetTopologySuite.Features;
using NetTopologySuite.Geometries;
using GeoAPI.Geometries;
using Telviren.SDK.Data.Types;
using Core.Utils.Gis.Projections;
using Telviren.SDK.Math.Geometries;

namespace Core.Layers.Scripting.GIS
{
    public class GeometryScript : ILayerScript, IFeatureWriter
    {
        private EditFeatureWriter _editWriter;
        IGeometryScripType _geomtype;


        public ILayerScriptSettings Settings
        {
            get;
            private set;
        }

        public GeometryScript(ILayerScriptSettings settings)
        {
            Init(settings);
        }


        public IFeatureReader Reader { get; private set; }
        public IFeatureWriter Writer { get; private set; }
        public override string ToString()
        {
            return "Script::Geometry";
        }
        public void Write(IEnumerable<Feature> features)
        {
            List<Feature> lista;
            foreach (var item in features)
            {
                // Any exception from the generator is caught in Transform and turned into an empty
                // list, so a failing feature is dropped without notice.
                lista = Transform(item);
                foreach (Feature f in lista)
                {
                    // Each result is written to the edit writer on its own as a single-item list.
                    _editWriter.Write(new List<Feature>() { f });
                }
            }
        }
        private List<Feature> Transform(Feature feat)
        {
            try
            {
                return _geomtype.Transform(feat);

            }
            catch (Exception)
            {

            }
            return new List<Feature>();
        }
        public System.ComponentModel.ProgressChangedEventHandler ProgressChanged
        { get { return null; } set {  } }

        public System.EventHandler ScriptCompleted
        { get { return null; } set {  } }

        public void Init(ILayerScriptSettings settings)
        {

            Settings = settings;
            // The name "Destination" must match the additional layer that GeometryScriptFactory
            // declares.
            _editWriter = new EditFeatureWriter(settings.GetInputLayer<IEditLayer>("Destination"));
            _editWriter.SetMergeType(EditFeatureWriter.MergeType.HOMOGENEOUS);
            // The settings must be a GeometryScriptSettings, or this cast throws
            // InvalidCastException. A null Type makes every Transform call throw, so every feature
            // is then dropped.
            _geomtype = ((GeometryScriptSettings)settings).Type;
            Writer = this;

            // The reader is built over the source layer, and this script, as Writer, receives its
            // features.
            Reader = ReaderProvider.Get(Settings.MainLayer);
        }

        public EPSG Epsg
        {
            get { return EPSG.WGS84; }
        }

        public void Dispose()
        {
            if (_editWriter != null)
            {
                if (_editWriter.Layer is IAbstractLayer)
                    (_editWriter.Layer as IAbstractLayer).ForceRebuildAttributeDefinitions();
                _editWriter.Dispose();
            }
        }


        public void MergeAttributeDefinitions(IEnumerable<KeyValuePair<String, Type>> attributeDefinitions)
        {
        }
    }
}
