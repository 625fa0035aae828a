/*
 * A hidden edit layer that only gathers geometries. New with a geometry adds a feature and raises
 * the new-feature event, and Delete removes a feature and raises the delete event, both under one
 * lock. The GPS overload of New and Edit return null, and commit, rollback, cancel and save do
 * nothing, so features stay until deleted.
 */
namespace Core.Layers.Types
{
    public class OrthoNormalizationLayer : GenericOverlay.AbstractEditLayer
    {
        public OrthoNormalizationLayer() : base("OrthoNormalizationLayer")
        {

        }

        public override bool AcceptsNewFeatures
        {
            get { return true; }
        }

        public override bool Hidden
        {
            get { return true; }
        }
        /// <summary>
        /// Serialises New and Delete so that the collection and _editFeature are not changed by two
        /// threads at once.
        /// </summary>
        private readonly object _lock = new object();

        public override Interfaces.IEditFeature New(Core.Utils.Types.SerializebleGPSInfo gpsInfo)
        {
            return null;
         }

        public override Interfaces.IEditFeature New(IGeometry geometry)
        {
            lock (_lock)
            {
                var f = new NetTopologySuite.Features.Feature();
                f.Geometry = geometry;
                f.Attributes = new NetTopologySuite.Features.AttributesTable();
                // The new feature becomes the current edit feature and replaces any earlier one,
                // which stays in the collection.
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
            // A null feature is ignored, and no event is raised for it.
            if (feature != null)
            {
                lock (_lock)
                {
                    _featureCollection.Features.Remove(feature);
                    OnFeatureDeleteEvent(this, feature);
                }
            }
        }

        /// <summary>
        /// Delete the current edit feature if present
        /// </summary>
        public void DeleteEditFeature()
        {
            if (EditFeature != null)
            {
                // Attributes and geometry are cleared through the edit feature before the
                // underlying feature is removed, so anything still holding that feature sees it
                // emptied.
                EditFeature.Attributes = null;
                EditFeature.Geometry = null;
                Delete(EditFeature.Feature);
            }
        }

        public override void Rollback()
        {
        }

        public override void Commit()
        {
        }

        public override void CancelEditFeature(Interfaces.IEditFeature editFeature)
        {
        }

        public override void SaveEditFeature(Interfaces.IEditFeature editFeature)
        {
        }
    }
}
