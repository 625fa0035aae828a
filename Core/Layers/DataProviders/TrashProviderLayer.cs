/*
 * Keeps features deleted from one observed edit layer in a separate hidden layer so they can be
 * put back later. The constructor subscribes to the observed layer's delete event, and each
 * deletion becomes a copy of the feature here, minus the attribute names in INVALID_ATTRIBUTES.
 * Restore writes a feature back into the observed layer and removes it from this one, committing
 * and redrawing both layers. The trash layer removes itself from the layer manager when the
 * observed layer is removed. Deletes and restores share one lock.
 */
using System;
using System.Collections.Generic;
using Core.Layers.Interfaces;
using NetTopologySuite.Features;
using Core.Layers.Types;
using System.Linq;

namespace Core.Layers.DataProviders
{
    public class TrashProviderLayer : EditProviderLayer, ITrashProviderLayer
    {
        /// <summary>
        /// Attribute names stripped from every trashed copy; the list is public and static, so
        /// changes to it apply to every trash layer.
        /// </summary>
        public static List<string> INVALID_ATTRIBUTES = new List<string>
	                                                       {
	                                                           "TELVIREN_DB_ID"
	                                                       };
        /// <summary>
        /// The layer whose deletions are captured; set once in the constructor and used for
        /// restores and for the removal check.
        /// </summary>
        private IEditProviderLayer _observeable;
        private readonly object _lock = new object();
        private readonly object _externalLock = new object();
        /// <summary>
        /// Starts true, so the trash layer is hidden until SetHidden(false) is called.
        /// </summary>
        private bool _hidden = true;

        public TrashProviderLayer(IEditProviderLayer observeable, ILayerManager lm) :
            base(new VoidEditLayerDataProvider(observeable.Name + "_trash", false))
        {
            _observeable = observeable;
            lm.LayerRemovedEvent += lm_LayerRemovedEvent;
            Init();
        }
        
        /// <summary>
        /// Removing the observed layer also removes this trash layer, so no trash is left over for
        /// a layer that no longer exists.
        /// </summary>
        private void lm_LayerRemovedEvent(ILayerManager layermanager, ILayer layer)
        {
            if (layer == _observeable)
            {
                layermanager.Remove(this);
            }
        }

        private void Init()
        {
            _observeable.FeatureDeleteEvent += Observeable_FeatureDeleteEvent;
        }

        /// <summary>
        /// Can be called to undo the last delete action
        /// Does nothing when there are no deletes to undo
        /// </summary>
        public void UndoLastInsert()
        {
            // Uses a separate lock from Restore, which then takes _lock itself; on an empty trash
            // the call returns without doing anything.
            lock (_externalLock)
            {
                if (_featureCollection.Features.Any())
                {
                    Restore(_featureCollection.Features.Last());
                }
            }
        }

        public bool IsObserving(ILayer l)
        {
            return _observeable == l;
        }

        /// <summary>
        /// Runs for each delete on the observed layer and creates a new trash feature that carries
        /// the deleted geometry and attributes.
        /// </summary>
        void Observeable_FeatureDeleteEvent(IEditLayer layer, Feature feature)
        {
            lock (_lock)
            {
                IEditFeature trashFeature = New(feature.Geometry);
                trashFeature.Attributes = feature.Attributes;
                foreach(var attributeName in trashFeature.Attributes.GetNames())
                {
                    if(INVALID_ATTRIBUTES.Contains(attributeName))
                    {
                        trashFeature.Attributes.DeleteAttribute(attributeName);
                    }
                }
                SaveEditFeature(trashFeature);
                Invalidate();
            }
        }

        /// <summary>
        /// When Edit returns null for the given feature, nothing is changed in either layer.
        /// </summary>
        public void Restore(Feature f)
        {
            lock (_lock)
            {
                var orgfeature = Edit(f);
                if (orgfeature != null)
                {
                    // A fresh feature is created in the observed layer instead of moving the trash
                    // feature, then saved, committed and redrawn there before the trash side is
                    // updated.
                    var neworgfeature = _observeable.New(orgfeature.Geometry);
                    neworgfeature.Attributes = f.Attributes;
                    _observeable.SaveEditFeature(neworgfeature);
                    _observeable.Commit();
                    _observeable.Invalidate();

                    // The trash side saves the edited feature, then deletes it and commits, so the
                    // restored feature leaves the trash.
                    SaveEditFeature(orgfeature);
                    Delete(f);
                    Commit();
                    Invalidate();
                }
            }
        }

        public override bool Hidden
        {
            get
            {
                return _hidden;
            }
        }

        /// <summary>
        /// Only changes the value read by Hidden; this method raises no event and does no redraw.
        /// </summary>
        public void SetHidden(bool hidden)
        {
            _hidden = hidden;
        }
    }
}
