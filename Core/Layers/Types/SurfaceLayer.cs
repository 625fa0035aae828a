/*
 * Keeps surface measurement features in a hidden edit layer and indexes them spatially in a
 * quadtree by the envelope of their ECEF geometry. New creates a feature and adds it to the
 * collection; it enters the tree only when SaveEditFeature runs after its ECEF_GEOM attribute has
 * been set. Query converts a search envelope from the caller's EPSG into ECEF before searching the
 * tree, and Commit only raises Committed for listeners. A lock shared by New and SaveEditFeature
 * keeps the current edit feature consistent between those two calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NetTopologySuite.Index.Quadtree;

namespace Core.Layers.Types
{
    public class SurfaceLayer : GenericOverlay.AbstractEditLayer, Interfaces.ISurfaceMeasurementLayer, Interfaces.ISpatialIndex<NetTopologySuite.Features.Feature>
    {
        public event EventHandler Committed;

        public override bool Hidden
        {
            get { return true; }
        }

        public SurfaceLayer()
            : base("Surface")
        {
            // The schema declares the geometry, ECEF geometry and ECEF matrix fields, and the
            // rebuild that follows makes the attribute definitions reflect them.
            _schema.Add(new KeyValuePair<string, string>("Geometry", typeof(IGeometry).ToString()));
            _schema.Add(new KeyValuePair<string, string>("ECEF_GEOM", typeof(IGeometry).ToString()));
            _schema.Add(new KeyValuePair<string, string>("ECEF_MATRIX", "Telviren.SDK.Data.Types.GeneralMatrix"));

            ForceRebuildAttributeDefinitions();
        }

        #region ISpatialIndex Members

        public IEnumerable<NetTopologySuite.Features.Feature> Query(Envelope searchEnv, Core.Layers.Interfaces.EPSG epsg)
        {
            var searchEnvGeo = Core.Utils.Gis.GeoApiGeometriesProvider.NTSGeometricShapeProvider.Envelope
                (searchEnv, epsg, _localEpsg);

            // When the envelope cannot be converted, the search falls back to every indexed
            // feature instead of none.
            if (searchEnvGeo == null)
            {
                return QueryAll();
            }

            // The quadtree returns candidates whose envelopes may overlap the search envelope
            // rather than exact hits, and ToList copies them so callers get a snapshot.
            return _tree.Query(searchEnvGeo).ToList();
        }

        #endregion

        #region ISpatialIndex<Feature> Members

        public IEnumerable<NetTopologySuite.Features.Feature> QueryAll()
        {
            return _tree.QueryAll().ToList();
        }
        #endregion

        #region IEditLayer Members

        /// <summary>
        /// Returns null: surfaces are only created from a geometry.
        /// </summary>
        public override Interfaces.IEditFeature New(Core.Utils.Types.SerializebleGPSInfo gpsInfo)
        {
            return null;
        }

        private readonly object _lock = new object();

        /// <summary>
        /// Create new feature a surface layer
        /// </summary>
        public override Interfaces.IEditFeature New(IGeometry geometry)
        {
            lock (_lock)
            {
                var f = new NetTopologySuite.Features.Feature();
                f.Geometry = geometry;
                f.Attributes = new NetTopologySuite.Features.AttributesTable();
                // Replaces the current edit feature; SaveEditFeature later indexes whichever
                // feature is current at that moment.
                _editFeature = new EditFeature(this, f, Interfaces.EditFeatureCause.New);
                _featureCollection.Features.Add(f);
                OnFeatureNewEvent(this, _editFeature);

                return _editFeature;
            }
        }

        public override Interfaces.IEditFeature Edit(NetTopologySuite.Features.Feature feature)
        {
            return null;
        }

        public override void Delete(NetTopologySuite.Features.Feature feature)
        {
        }

        /// <summary>
        /// Do nothing, <see cref="Commit"/>.
        /// </summary>
        public override void Rollback()
        {
        }

        /// <summary>
        /// Comit layer
        /// </summary>
        public override void Commit()
        {
            if (Committed != null)
            {
                Committed(this, EventArgs.Empty);
            }
        }

        public override void CancelEditFeature(Core.Layers.Interfaces.IEditFeature editFeature)
        {
        }

        /// <summary>
        /// ECEF, the system of the envelopes in the tree, is the one Query converts search
        /// envelopes into.
        /// </summary>
        private Core.Layers.Interfaces.EPSG _localEpsg = Core.Layers.Interfaces.EPSG.ECEF;
        private List<KeyValuePair<string, string>> _schema = new List<KeyValuePair<string, string>>();
        /// <summary>
        /// Keyed by ECEF envelopes, matching _localEpsg.
        /// </summary>
        Quadtree<NetTopologySuite.Features.Feature> _tree = new Quadtree<NetTopologySuite.Features.Feature>();

        public override void SaveEditFeature(Core.Layers.Interfaces.IEditFeature editFeature)
        {
            lock (_lock)
            {
                try
                {
                    // Uses the layer's current _editFeature, not the editFeature argument. If
                    // ECEF_GEOM is missing or not a geometry, the exception is printed, and the
                    // feature stays in the collection but not in the tree.
                    this._tree.Insert(((IGeometry)_editFeature.Attributes["ECEF_GEOM"]).EnvelopeInternal, _editFeature.Feature);
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
                // Cleared whether or not the insert succeeded, so the next New starts fresh.
                _editFeature = null;
            }
        }
        #endregion
    }
}
