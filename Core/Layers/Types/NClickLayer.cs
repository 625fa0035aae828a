/*
 * A hidden placeholder layer with the fixed name "NClickLayer" that accepts new features but whose
 * features cannot be selected. Its feature collection is created with the layer and cannot be
 * replaced, its attribute definitions are always empty, and Invalidate and Selected do nothing.
 */
using System;

namespace Core.Layers.Types
{
    public class NClickLayer : Core.Layers.Interfaces.ILayer
    {
        #region ILayer Members
        /// <summary>
        /// Name of this layer
        /// </summary>
        public string Name
        {
            get
            {
                return "NClickLayer";
            }
        }
        /// <summary>
        /// Nothing in this class assigns it, so it reads null.
        /// </summary>
        public string GeometryFieldName
        {
            get;
            private set;
        }
        private Core.Layers.Interfaces.FeatureCollection _featureCollection = new Core.Layers.Interfaces.FeatureCollection();
        public Core.Layers.Interfaces.FeatureCollection FeatureCollection { get { return _featureCollection; } }
        public bool AcceptsNewFeatures { get { return true; } }
        public bool Hidden
        {
            get 
            {
                return true;
            }
        }
        public void Invalidate()
        {
        }
        public void Selected(System.Collections.Generic.List<NetTopologySuite.Features.Feature> features)
        {
        }
        public System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, Type>> AttributeDefinitions
        {
            // A new empty list per read; changes made to it are not kept.
            get { return new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, Type>>(); }
        }
        public bool FeaturesSelectable
        {
            get { return false; }
        }
        //1. Layerchanged Event
        public event Core.Layers.Interfaces.LayerChangedDelegate LayerChangedEvent;
        //2.FeatureSelected Event
        public event Core.Layers.Interfaces.FeatureSelectedDelegate FeatureSelectedEvent;
        #endregion
    }
}
