/*
 * Declares the editing contracts. An IEditLayer starts edits with New or Edit, marks deletions
 * with Delete and ends the session with Commit or Rollback, and it has an event type for each of
 * these steps. Each edited feature is wrapped in an IEditFeature that keeps the original
 * attributes and geometry beside the editable ones and is finished with Save or Cancel. Cursor
 * position, labeling and surface-measurement contracts are declared here as well.
 */
using System;
using System.Collections.Generic;

using NetTopologySuite.Features;
using GeoAPI.Geometries;

using Core.Utils.Types;

namespace Core.Layers.Interfaces
{
    public delegate void EditLayerCommitDelegate(IEditLayer layer);
    public delegate void EditLayerRollbackDelegate(IEditLayer layer);
    /// <summary>
    /// These edit events pass the edit layer and the wrapped IEditFeature; only FeatureDelete
    /// passes the plain Feature, matching the parameter of IEditLayer.Delete.
    /// </summary>
    public delegate void FeatureNew(IEditLayer layer, IEditFeature feature);
    public delegate void FeatureEdit(IEditLayer layer, IEditFeature feature);
    public delegate void FeatureSave(IEditLayer layer, IEditFeature feature);
    public delegate void FeatureCancel(IEditLayer layer, IEditFeature feature);
    public delegate void FeatureDelete(IEditLayer layer, Feature feature);


    /// <summary>
    /// may not be usefull
    /// </summary>
    public enum EditFeatureCause
    {
        Unknown,
        New,
        Edit,
        Delete
    }

    /// <summary>
    /// OriginalAttributes and OriginalGeometry are read-only beside the settable Attributes and
    /// Geometry, so the pre-edit state stays readable while changes are made; Cause holds an
    /// EditFeatureCause value.
    /// </summary>
    public interface IEditFeature
    {
        Feature Feature { get; }
        EditFeatureCause Cause { get; }

        IAttributesTable OriginalAttributes { get; }
        IGeometry OriginalGeometry { get; }

        IAttributesTable Attributes { get; set; }
        IGeometry Geometry { get; set; }

        void Cancel();
        void Save();
    }

    public class EditFeatureEventArgs : EventArgs
    {
        public IEditFeature EditFeature { get; private set; }

        public EditFeatureEventArgs(IEditFeature editFeature)
        {
            this.EditFeature = editFeature;
        }
    }

    /// <summary>
    /// These members have no explicit numbers, so by declaration order DELETE is 0, UPDATE 1 and
    /// INSERT 2.
    /// </summary>
    public enum EditFeatureState
    {
        DELETE, UPDATE, INSERT
    }

    public interface IEditLayer : ILayer
    {
        event EditLayerCommitDelegate EditLayerCommitEvent;
        event EditLayerRollbackDelegate EditLayerRollbackEvent;

        event FeatureNew FeatureNewEvent;
        event FeatureEdit FeatureEditEvent;
        event FeatureSave FeatureSaveEvent;
        event FeatureCancel FeatureCancelEvent;
        event FeatureDelete FeatureDeleteEvent;

        /// <summary>
        /// Exposes edit features paired with their EditFeatureState as a sequence of key/value
        /// pairs rather than a dictionary.
        /// </summary>
        IEnumerable<KeyValuePair<IEditFeature, EditFeatureState>> EditFeatureStates { get; }

        IEditFeature EditFeature { get; }

        /// <summary>
        /// Both New overloads, one taking GPS info and one a geometry, return the IEditFeature
        /// wrapper for the new feature.
        /// </summary>
        IEditFeature New(SerializebleGPSInfo gpsInfo);

        IEditFeature New(IGeometry geometry);

        IEditFeature Edit(Feature feature);

        void Delete(Feature feature);

        void Rollback();

        void Commit();

        /// <summary>
        /// Same signatures as IEditFeatureHandler, so an edit layer offers the same save and cancel
        /// calls.
        /// </summary>
        void CancelEditFeature(IEditFeature editFeature);

        void SaveEditFeature(IEditFeature editFeature);
    }

    public delegate void CursorPositionChangedDelegate(object sender, double lat, double lon);

    /// <summary>
    /// Equatable contract over camera height, latitude, longitude, altitude and heading, all five
    /// settable.
    /// </summary>
    public interface IPosition : IEquatable<IPosition>
    {
        double CameraHeight { get; set; }
        double CurrentLat { get; set; }
        double CurrentLon { get; set; }
        double CurrentAlt { get; set; }
        double CurrentHeading { get; set; }
    }


    /// <summary>
    /// Simple labeling interface where the name is used to define the method
    /// </summary>
    public interface IFeatureLabeler
    {
        /// <summary>
        /// Name of the labeler
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Get the label for a specified feature
        /// </summary>
        /// <param name="feature"></param>
        /// <returns></returns>
        string GetLabelForFeature(Feature feature);
    }

    /// <summary>
    /// Layers which can have featurelabellers
    /// </summary>
    public interface ILabelingLayer : ILayer
    {
        /// <summary>
        /// Get or set the current labeler
        /// </summary>
        IFeatureLabeler FeatureLabeler { get; set; }

        /// <summary>
        /// Get any available labelers for the current layer
        /// </summary>
        /// <returns></returns>
        IEnumerable<IFeatureLabeler> AvailableLabelers { get; }
    }


    /// <summary>
    /// Combines layer behaviour with GeoAPI spatial indexing of features through
    /// ISpatialIndex&lt;Feature&gt;, and adds a plain EventHandler named Committed.
    /// </summary>
    public interface ISurfaceMeasurementLayer : ILayer, ISpatialIndex<Feature>
    {
#pragma warning disable CS0067 // The event 'ISurfaceMeasurementLayer.Committed' is never used
        event EventHandler Committed;
#pragma warning restore CS0067 // The event 'ISurfaceMeasurementLayer.Committed' is never used
    }

}
