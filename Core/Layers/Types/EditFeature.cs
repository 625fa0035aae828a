/*
 * Wraps a feature for the length of one edit, together with the reason the edit started and a
 * snapshot of its attributes and geometry taken when the wrapper is built. Save and Cancel hand
 * the wrapper back to the owning layer, which decides whether to keep the changes or restore the
 * snapshot. The Attributes and Geometry properties read and write the live feature directly.
 */
using Core.Layers.Interfaces;
using GeoAPI.Geometries;
using NetTopologySuite.Features;

namespace Core.Layers.Types
{
    public class EditFeature : IEditFeature
    {
        private Feature _feature;
        private IEditLayer _layer = null;

        public EditFeatureCause Cause { get; private set; }
        public Feature Feature
        {
            get { return _feature; }
        }

        public IAttributesTable OriginalAttributes
        {
            get;
            set;
        }

        public IGeometry OriginalGeometry
        {
            get;
            set;
        }

        /// <summary>
        /// Private so that every instance goes through the public constructor and always gets a
        /// Cause.
        /// </summary>
        private EditFeature(IEditLayer layer, Feature feature)
        {
            this._layer = layer;
            this._feature = feature;
            // Copied so later in-place changes to the table cannot alter the saved original.
            OriginalAttributes = CopyAttributes(feature.Attributes);
            // The geometry is copied for the same reason; a null geometry stays null.
            OriginalGeometry = feature.Geometry != null ? feature.Geometry.Copy() : null;
        }

        /// <summary>
        /// A shallow copy: a new table with the same names and the same value references. It
        /// returns null for a null source.
        /// </summary>
        private static IAttributesTable CopyAttributes(IAttributesTable source)
        {
            if (source == null) return null;
            var copy = new AttributesTable();
            foreach (var name in source.GetNames())
                copy.AddAttribute(name, source[name]);
            return copy;
        }

        public EditFeature(IEditLayer layer, Feature feature, EditFeatureCause cause)
            : this(layer, feature)
        {
            this.Cause = cause;
        }

        public void Cancel()
        {
            _layer.CancelEditFeature(this);
        }

        public void Save()
        {
            _layer.SaveEditFeature(this);
        }

        /// <summary>
        /// Changes made here take effect on the live feature at once; only the layer's cancel
        /// handling brings back the originals.
        /// </summary>
        public IAttributesTable Attributes
        {
            get
            {
                return _feature.Attributes;
            }
            set
            {
                _feature.Attributes = value;
            }
        }

        public IGeometry Geometry
        {
            get
            {
                return _feature.Geometry;
            }
            set
            {
                _feature.Geometry = value;
            }
        }
    }


}
