using System;
using System.Collections.Generic;
using System.Linq;

using GeoAPI.Geometries;
using NetTopologySuite.Features;

using Core.Utils.Types;
using Core.Layers.Interfaces;

namespace Core.Layers.GenericOverlay
{
    /// <summary>
    /// A concrete base class for layers that allow edits to occur.
    /// This class provides an abstract factory interface to IEditFeature implementations
    /// which can be constructed and subsequently edited on this layer.
    /// Features and IEditFeatures are maintained in this class so that;
    /// 1) The hook-point for additional edit related capabilities (e.g. like rollback/commit)
    /// is centralized and, 2) The main class' fields and properties can be populated just by passing
    /// a single reference (to the parent AbstractEditFeature) to IEditFeatures and features instances.
    /// Note: just construct an edit feature (edit mode) to prepare for adding a new feature (new mode), call
    /// New instead of Edit to create an Edit feature.
    /// </summary>
    public abstract class AbstractEditLayer : AbstractLayer, IEditLayer
    {
        /// <summary>
        /// Collection of IEditFeatures referenced by this layer to track edit changes state.
        /// </summary>
        private List<KeyValuePair<IEditFeature, EditFeatureState>> _editFeatureStates =
            new List<KeyValuePair<IEditFeature, EditFeatureState>>();

        /// <summary>
        /// Construct an AbstractEditLayer with the given name.
        /// </summary>
        public AbstractEditLayer(string layerName) : base(layerName) {}

        /// <summary>
        /// Construct an AbstractEditLayer with the given name and schema definition.
        /// </summary>
        public AbstractEditLayer(string layerName, List<KeyValuePair<string, Type>> schema) : base(layerName, schema) { }

        /// <summary>
        /// Instantiate a new IEditFeature that is initialized with the specified gpsInfo.
        /// </summary>
        public abstract IEditFeature New(SerializebleGPSInfo gpsInfo);

        /// <summary>
        /// Instantiate a new IEditFeature that is initialized with the specified geometry.
        /// </summary>
        public abstract IEditFeature New(IGeometry geometry);

        /// <summary>
        /// Instantiate a new IEditFeature edit the specified feature when saved.
        /// </summary>
        public abstract IEditFeature Edit(Feature feature);

        /// <summary>
        /// Delete the specified feature from the underlying storage.
        /// </summary>
        public abstract void Delete(Feature feature);

        /// <summary>
        /// Invalidate current set of changes.
        /// </summary>
        public abstract void Rollback();

        /// <summary>
        /// Commit current set of changes.
        /// </summary>
        public abstract void Commit();

        /// <summary>
        /// Cancel edits to the specified feature.
        /// </summary>
        public abstract void CancelEditFeature(IEditFeature editFeature);

        /// <summary>
        /// Save edits to the specified feature.
        /// </summary>
        public abstract void SaveEditFeature(IEditFeature editFeature);

        /// <summary>
        /// Event that is fired when an IEditLayer initiates a commit.
        /// </summary>
        public event EditLayerCommitDelegate EditLayerCommitEvent;
        
        /// <summary>
        /// Event that is fired when an IEditLayer rolls back an edit session.
        /// </summary>
        public event EditLayerRollbackDelegate EditLayerRollbackEvent;

        /// <summary>
        /// Event to notify listeners that an IEditFeature has been instantiated. 
        /// </summary>
        public event FeatureNew FeatureNewEvent;

        /// <summary>
        /// Event to notify listeners that an IEditLayer has been initialized for edit. 
        /// </summary>
        public event FeatureEdit FeatureEditEvent;

        /// <summary>
        /// Event to notify listeners that an IEditLayer has been saved. 
        /// </summary>
        public event FeatureSave FeatureSaveEvent;

        /// <summary>
        /// Event to notify listeners that an IEditLayer has been canceled. 
        /// </summary>
        public event FeatureCancel FeatureCancelEvent;

        /// <summary>
        /// Event to notify listeners that an IEditLayer has been deleted. 
        /// </summary>
        public event FeatureDelete FeatureDeleteEvent;

        /// <summary>
        /// Instance property for feature states.
        /// </summary>
        public virtual IEnumerable<KeyValuePair<IEditFeature, EditFeatureState>> EditFeatureStates
        {
            // Exposed as an enumerable over the live list, so callers see later changes and should
            // not enumerate it while the layer modifies it.
            get { return _editFeatureStates; }
        }

        /// <summary>
        /// Currently active edit feature.
        /// </summary>
        protected IEditFeature _editFeature;

        /// <summary>
        /// Currently active edit feature.
        /// </summary>
        public virtual IEditFeature EditFeature
        {
            // Null when no feature is being edited; subclasses set the protected field when New or
            // Edit begins a session.
            get { return _editFeature; }
        }

        /// <summary>
        /// Fires the FeatureNew event.
        /// </summary>
        protected void OnFeatureNewEvent(IEditLayer layer, IEditFeature feature)
        {
            // The null check and call read the event field twice, so a handler removed on another
            // thread between them can cause a NullReferenceException.
            if (FeatureNewEvent != null)
                FeatureNewEvent(layer, feature);
        }

        /// <summary>
        /// Fires the FeatureEdit event.
        /// </summary>
        protected void OnFeatureEditEvent(IEditLayer layer, IEditFeature feature)
        {
            // Edit starts a session on an existing feature, while New raises FeatureNewEvent for
            // one not yet stored, so listeners can tell the two apart.
            if (FeatureEditEvent != null)
                FeatureEditEvent(layer, feature);
        }

        /// <summary>
        /// Fires the FeatureCancel event.
        /// </summary>
        protected void OnFeatureCancelEvent(IEditLayer layer, IEditFeature feature)
        {
            if (FeatureCancelEvent != null)
                FeatureCancelEvent(layer, feature);
        }

        /// <summary>
        /// Fires the FeatureSave event.
        /// </summary>
        protected void OnFeatureSaveEvent(IEditLayer layer, IEditFeature feature)
        {
            // Save and cancel events report on one edit feature, while commit and rollback apply
            // to the whole session.
            if (FeatureSaveEvent != null)
                FeatureSaveEvent(layer, feature);
        }

        /// <summary>
        /// Fires the FeatureDelete event.
        /// </summary>
        protected void OnFeatureDeleteEvent(IEditLayer layer, Feature feature)
        {
            // Delete passes the plain Feature rather than an IEditFeature, because a deleted
            // feature need not have been opened for editing.
            if (FeatureDeleteEvent != null)
                FeatureDeleteEvent(layer, feature);
        }

        /// <summary>
        /// Fires the EditLayerRollbackEvent event.
        /// </summary>
        protected void OnEditLayerRollbackEvent(IEditLayer layer)
        {
            // Both rollback and commit events carry only the layer, so listeners must read
            // EditFeatureStates or the collection to learn what changed.
            if (EditLayerRollbackEvent != null)
                EditLayerRollbackEvent(layer);
        }

        /// <summary>
        /// Fires the EditLayerCommitEvent event.
        /// </summary>
        protected void OnEditLayerCommitEvent(IEditLayer layer)
        {
            // Subclasses decide when to fire this, before or after storage is written; this base
            // only forwards to subscribers.
            if (EditLayerCommitEvent != null)
                EditLayerCommitEvent(layer);
        }
    }
}
