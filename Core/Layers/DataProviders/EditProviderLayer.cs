/*
 * Tracks feature edits on a layer and commits them through an edit-capable provider. `New`, `Edit`
 * and `Delete` open one current edit at a time, and `SaveEditFeature` moves it, with its pending
 * state, into a list. `Commit` lets the provider write first, then removes deleted features
 * locally, raises delete and save events, clears the list and raises the commit event.
 * `CancelEditFeature` drops the current edit without recording it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Core.Layers.Interfaces;
using Core.Layers.Types;
using Core.Utils.Types;
using NetTopologySuite.Features;
using GeoAPI.Geometries;

namespace Core.Layers.DataProviders
{
    public class EditProviderLayer : ProviderLayer, IEditProviderLayer
    {
        /// <summary>
        /// Guards `_editFeatureStates` in `Commit`, `SaveEditFeature` and `Delete`; `Delete` takes
        /// it and then re-enters it in `SaveEditFeature`, which works because C# locks are
        /// reentrant.
        /// </summary>
        private object _editFeatureStatesLock = new object();

        /// <summary>
        /// The same object the base class keeps as `_provider`, held here with its edit-capable
        /// type for commit and rollback.
        /// </summary>
        private IEditLayerDataProvider _editProvider;
        /// <summary>
        /// While this is non-null, `GetEditFeature` refuses new edits until the edit is saved or
        /// cancelled.
        /// </summary>
        private IEditFeature _editFeature;

        //Mostly for bookkeeping, also used in the easy case where only one thing has been done.
        private EditFeatureState _editFeatureState;

        //If we add multiple objects, we cannot add them to the FeatureCollection directly, because
        //we would not be able to remove/reset them. (E.g. add them to a temporary layer, and THEN remove them
        //from this one, after this one is commited to the database.
        private List<KeyValuePair<IEditFeature, EditFeatureState>> _editFeatureStates =
            new List<KeyValuePair<IEditFeature, EditFeatureState>>();

        public EditProviderLayer(IEditLayerDataProvider provider) : base(provider)
        {
            _editProvider = provider;
        }

        public EditProviderLayer(IEditLayerDataProvider provider, List<KeyValuePair<string, Type>> schema)
            : base(provider, schema)
        {
            _editProvider = provider;
        }

        /// <summary>
        /// Only logs; it releases nothing.
        /// </summary>
        ~EditProviderLayer()
        {
            Console.WriteLine("Provider Layer Finalized");
        }

        public override bool AcceptsNewFeatures
        {
            get { return _editProvider.AcceptsNewFeatures; }
        }

        public IEnumerable<KeyValuePair<IEditFeature, EditFeatureState>> EditFeatureStates
        {
            get { return _editFeatureStates; }
        }

        public event EditLayerCommitDelegate EditLayerCommitEvent;
        public event EditLayerRollbackDelegate EditLayerRollbackEvent;
        public event FeatureNew FeatureNewEvent;
        public event FeatureEdit FeatureEditEvent;
        public event FeatureSave FeatureSaveEvent;
        public event FeatureDelete FeatureDeleteEvent;

        /// <summary>
        /// Hands the layer to the provider; this method itself changes neither the current edit nor
        /// the pending list.
        /// </summary>
        public void Rollback()
        {
            _editProvider.Rollback(this);
        }

        public void Commit()
        {
            // The provider runs before local cleanup, so it can still read `EditFeatureStates`
            // during its commit.
            _editProvider.Commit(this);

            //Remove all features which have been scheduled for deletion.
            //Call the (optional) callback for each removal.
            lock (_editFeatureStatesLock)
            {
                // Snapshot with `ToList`, so removal and event loops go over a fixed set of
                // entries.
                var featureStatesForDelete =
                    _editFeatureStates
                        .Where(x => x.Value == EditFeatureState.DELETE)
                        .ToList();

                featureStatesForDelete
                    .ForEach(x =>
                    {
                        // Removes by reference: the saved wrapper holds the same `Feature` object
                        // that `Delete` was given.
                        _featureCollection.Features.Remove(x.Key.Feature);
                    });

                if (FeatureDeleteEvent != null)
                {
                    foreach (var fd in featureStatesForDelete)
                        FeatureDeleteEvent(this, fd.Key.Feature);
                }

                if (FeatureSaveEvent != null)
                {
                    // Only UPDATE entries raise a save event; INSERT entries from `New` raise none
                    // here.
                    var featureStatesForSave =
                        _editFeatureStates
                            .Where(x => x.Value == EditFeatureState.UPDATE)
                            .ToList();

                    foreach (var fn in featureStatesForSave)
                        FeatureSaveEvent(this, fn.Key);
                }

                // Cleared so the next commit does not process these entries again.
                _editFeatureStates.Clear();
            }

            // Raised outside the lock, after the pending list is already empty.
            if (EditLayerCommitEvent != null)
            {
                EditLayerCommitEvent(this);
            }
        }

        /// <summary>
        /// Unlike `Edit`, it does not check for a pending edit, so any current edit is replaced.
        /// The feature joins the collection at once, before any save or commit.
        /// </summary>
        public IEditFeature New(SerializebleGPSInfo gpsInfo)
        {
            var feature = new Feature();
            feature.Attributes = new NetTopologySuite.Features.AttributesTable();

            _editFeature = new EditFeature(this, feature, EditFeatureCause.New);
            _featureCollection.Features.Add(feature);

            if (FeatureNewEvent != null)
            {
                FeatureNewEvent(this, _editFeature);
            }

            _editFeatureState = EditFeatureState.INSERT;

            return _editFeature;
        }

        /// <summary>
        /// Same flow as the other `New`, except that the feature starts with the given geometry.
        /// </summary>
        public IEditFeature New(IGeometry geometry)
        {
            var feature = new Feature();
            feature.Geometry = geometry;
            feature.Attributes = new NetTopologySuite.Features.AttributesTable();

            _editFeature = new EditFeature(this, feature, EditFeatureCause.New);
            _featureCollection.Features.Add(feature);

            if (FeatureNewEvent != null)
            {
                FeatureNewEvent(this, _editFeature);
            }

            _editFeatureState = EditFeatureState.INSERT;

            return _editFeature;
        }

        public IEditFeature Edit(Feature feature)
        {
            return GetEditFeature(feature, EditFeatureCause.Edit, EditFeatureState.UPDATE);
        }

        /// <summary>
        /// Returns null when an edit is already open. For example, `Edit(a)` followed by `Edit(b)`
        /// gives null for `b`, and no event is raised for it.
        /// </summary>
        protected IEditFeature GetEditFeature(Feature feature, EditFeatureCause cause, EditFeatureState state)
        {
            if (_editFeature != null)
            {
                //We need to save or cancel a previous edit.
                return null;
            }
            _editFeature = new EditFeature(this, feature, EditFeatureCause.Edit);
            _editFeatureState = state;

            if (FeatureEditEvent != null)
            {
                FeatureEditEvent(this, _editFeature);
            }
            return _editFeature;
        }

        public IEditFeature EditFeature
        {
            get { return _editFeature; }
        }

        /// <summary>
        /// Stores a fresh wrapper around the current edit's feature and cause, together with its
        /// pending state. With no current edit, it only clears.
        /// </summary>
        public void SaveEditFeature(IEditFeature editFeature)
        {
            lock (_editFeatureStatesLock)
            {
                if (_editFeature != null)
                {
                    _editFeatureStates.Add(new KeyValuePair<IEditFeature, EditFeatureState>(
                        new EditFeature(this, _editFeature.Feature, _editFeature.Cause), _editFeatureState));
                }
                _editFeature = null;
            }
        }

        /// <summary>
        /// Raises `FeatureEditEvent` like an edit, then saves at once as DELETE; the feature stays
        /// in the collection until `Commit`. If another edit is open, nothing happens.
        /// </summary>
        public void Delete(Feature feature)
        {
            lock (_editFeatureStatesLock)
            {
                var editfeature = GetEditFeature(feature, EditFeatureCause.Delete, EditFeatureState.DELETE);
                if (editfeature != null)
                {
                    SaveEditFeature(editfeature);
                }
            }
        }

        public event FeatureCancel FeatureCancelEvent;

        /// <summary>
        /// Features added by `New` stay in the collection after a cancel.
        /// </summary>
        public void CancelEditFeature(IEditFeature editFeature)
        {
            _editFeature = null;
        }
    }
}
