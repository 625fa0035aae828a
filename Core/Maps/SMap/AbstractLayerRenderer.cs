/*
 * Common base for map layer renderers. It wraps one source layer and keeps visibility and
 * interactivity flags, a string-keyed options dictionary and an optional click box size. It also
 * exposes the events through which the map reacts. The constructor subscribes to the layer's
 * change event and turns each change into a RebuildLayer event carrying this renderer, which is
 * how a data change reaches the map. Subclasses supply the SharpMap layer and the hit test.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Maps.Interfaces;
using GeoAPI.Geometries;
using ObneNex.Interfaces;
using NetTopologySuite.Features;

namespace Core.Maps.SMap
{
    /// <summary>
    /// Базовый класс для рендеров из дополнительных слоев. действий по обработке
    /// </summary>
    public abstract class AbstractLayerRenderer : IMapLayerRenderer, ICanProvideSharpLayer, IHasSelectionPixelBox
    {
        /// <summary>
        /// Column name under which subclasses store a per-row key that links table rows back to
        /// source features.
        /// </summary>
        public const string HASHCODE_REFERENCE = "hashcode-reference";

        public Dictionary<string, object> Options { get; set; }

        protected string _renderername;

        public abstract SharpMap.Layers.ILayer GetSharpMapLayer(SharpMapControl control);
        public abstract List<ILayerFeature> CheckGeometryClicked(Envelope box);
        private Size? _clickBox;

        public void UpdateRenderParameters()
        {
        }

        /// <summary>
        /// Visible and Interactive default to true, and Options starts empty so SetOption and
        /// ClearOption work straight away.
        /// </summary>
        public AbstractLayerRenderer(ILayer layer, string renderername)
        {
            Layer = layer;
            layer.LayerChangedEvent += layer_LayerChanged;
            Interactive = true;
            Visible = true;
            _renderername = renderername;
            Options = new Dictionary<string, object>();
        }

        /// <summary>
        /// Raised only when there are listeners; the changed layer itself is not forwarded, only
        /// this renderer.
        /// </summary>
        public virtual void layer_LayerChanged(ILayer layer)
        {
            if (RebuildLayer != null)
            {
                RebuildLayer(this);
            }
        }

        /// <summary>
        /// Отдельный функционал для Api слоев, чтобы управлять обрабатывающим плагином
        /// </summary>
        public ILayer Layer { get; set; }

        /// <summary>
        /// Признак видимости
        /// </summary>
        public virtual bool Visible { get; set; }

        /// <summary>
        /// Признак интерактивности слоя
        /// </summary>
        public bool Interactive { get; set; }

        #region IRenderer Members

        public event FeatureClickedDelegate FeatureClicked;
        public event FeatureDoubleClickedDelegate FeatureDoubleClicked;

        public virtual void SetOption(string option, object value)
        {
            // Indexer assignment adds a new key or overwrites the existing value.
            Options[option] = value;
        }

        public virtual void ClearOption(string option)
        {
            // Removing an absent key does nothing.
            Options.Remove(option);
        }

        public virtual void Dispose()
        {
        }

        #endregion

        /// <summary>
        /// The renderer passed in is sent as the sender and need not be this instance; nothing
        /// happens without subscribers.
        /// </summary>
        protected void TriggerFeatureClicked(ILayerRenderer layerrenderer, List<Feature> features, MouseEventArgs args)
        {
            if (FeatureClicked != null)
            {
                FeatureClicked(
                    layerrenderer,
                    features,
                    args
                    );
            }
        }

        #region IAbstractLayerRenderer Members

        public event UpdateLayerDelegate UpdateLayer;
        public event RebuildLayerDelegate RebuildLayer;

        /// <summary>
        /// Установка размера окошка клика
        /// </summary>
        /// <param name="box"></param>
        public void ClickBox(Size box)
        {
            _clickBox = box;
        }

        /// <summary>
        /// Получение размера окошка клика, либо нулл для глоба установленного
        /// </summary>
        public virtual Size? ClickBox()
        {
            // Returns null until ClickBox(Size) has been called.
            return _clickBox;
        }

        #endregion
    }
}
