/*
 * Holds in-progress measurement features in a hidden edit layer and supplies a fixed labeler for
 * them. Both New overloads create a feature with an empty attribute table, make it the current
 * edit feature, append it to the layer's collection, raise the new-feature event and set the state
 * to INSERT. Edit goes through GetEditFeature, which hands out a feature only when none is being
 * edited. Cancelling or saving removes the current edit feature's Feature from the collection
 * before raising the matching event, so measurements are not kept in the layer.
 */
namespace Core.Layers.Types
{
    public class MeasurementLayer : GenericOverlay.AbstractEditLayer, Interfaces.ILabelingLayer
    {
        /// <summary>
        /// Set to INSERT by each New overload and to the requested state by GetEditFeature.
        /// </summary>
        private Interfaces.EditFeatureState _editFeatureState;
        public MeasurementLayer(string name) : base(name)
        {
        }


        /// <summary>
        /// gpsInfo is not read here, so the feature starts without a geometry.
        /// </summary>
        public override Core.Layers.Interfaces.IEditFeature New(Core.Utils.Types.SerializebleGPSInfo gpsInfo)
        {
            NetTopologySuite.Features.Feature feature = new NetTopologySuite.Features.Feature();
            feature.Attributes = new NetTopologySuite.Features.AttributesTable();
            _editFeature = new EditFeature(this, feature, Interfaces.EditFeatureCause.New);
            // The feature enters the collection before the event fires, so handlers already find
            // it in the layer.
            _featureCollection.Features.Add(feature);
            OnFeatureNewEvent(this, _editFeature);
            _editFeatureState = Interfaces.EditFeatureState.INSERT;

            return _editFeature;
        }

        public override Core.Layers.Interfaces.IEditFeature New(IGeometry geometry)
        {
            NetTopologySuite.Features.Feature feature = new NetTopologySuite.Features.Feature();
            feature.Geometry = geometry;
            feature.Attributes = new NetTopologySuite.Features.AttributesTable();
            _editFeature = new EditFeature(this, feature, Interfaces.EditFeatureCause.New);
            _featureCollection.Features.Add(feature);
            OnFeatureNewEvent(this, _editFeature);
            _editFeatureState = Interfaces.EditFeatureState.INSERT;

            return _editFeature;
        }

        public override Core.Layers.Interfaces.IEditFeature Edit(NetTopologySuite.Features.Feature feature)
        {
            return GetEditFeature(feature, Interfaces.EditFeatureCause.Edit, Interfaces.EditFeatureState.UPDATE);
        }

        protected Core.Layers.Interfaces.IEditFeature GetEditFeature(NetTopologySuite.Features.Feature feature, Core.Layers.Interfaces.EditFeatureCause cause,
            Core.Layers.Interfaces.EditFeatureState state)
        {
            // Only one edit feature at a time: if one is already set, this returns null and leaves
            // both it and the state unchanged. The wrapper is created with EditFeatureCause.Edit
            // whatever cause is passed.
            if (_editFeature == null)
            {
                _editFeature = new EditFeature(this, feature, Interfaces.EditFeatureCause.Edit);
            }
            else
            {
                return null;
            }

            _editFeatureState = state;

            return _editFeature;
        }

        public override void Delete(NetTopologySuite.Features.Feature feature)
        {
        }

        public override void Rollback()
        {
        }

        public override void Commit()
        {
        }

        public override void CancelEditFeature(Core.Layers.Interfaces.IEditFeature editFeature)
        {
            // Removes the Feature of the layer's current EditFeature, which need not be the
            // argument's, then reports the argument in the cancel event.
            _featureCollection.Features.Remove(EditFeature.Feature);
            OnFeatureCancelEvent(this, editFeature);
        }

        public override void SaveEditFeature(Core.Layers.Interfaces.IEditFeature editFeature)
        {
            _featureCollection.Features.Remove(EditFeature.Feature);
            OnFeatureSaveEvent(this, editFeature);
        }

        /// <summary>
        /// A composite labeler named "anno-initial" over area, length and height labelers, created
        /// once per layer; the FeatureLabeler setter discards assignments, so it cannot be replaced
        /// from outside.
        /// </summary>
        private readonly Interfaces.IFeatureLabeler _featureLabeler = new FeatureLabeling.CompositeFeatureLabeler("anno-initial",
                            new System.Collections.Generic.List<Core.Layers.Interfaces.IFeatureLabeler>() { new FeatureLabeling.AreaFeatureLabeler(), 
                            new FeatureLabeling.LengthFeatureLabeler(),new FeatureLabeling.HeightFeatureLabeler() });

        public Interfaces.IFeatureLabeler FeatureLabeler
        { 
            get { return _featureLabeler; }
            set{}
        }

        private System.Collections.Generic.List<Interfaces.IFeatureLabeler> _availableLabelers = new System.Collections.Generic.List<Interfaces.IFeatureLabeler>();
        /// <summary>
        /// Each read returns a new empty list, so adding to the result does not change the layer.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Interfaces.IFeatureLabeler> AvailableLabelers
        { get {
            return new System.Collections.Generic.List<Interfaces.IFeatureLabeler>();
            } }

        public override bool Hidden
        {
            get { return true; }
        }
    }
}
