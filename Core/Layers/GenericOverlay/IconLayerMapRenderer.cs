/*
 * Supplies SharpMap styles that draw one configured icon bitmap at each feature's position on the
 * map. The layer manager, icon and map arrive through SetOptions. Init adds Layer to the manager
 * unless a layer of that name is already registered. CreateFeatureStyle and CreateTheme both lead
 * to GetStyle, which builds a VectorStyle around the shared icon. That style lifts the icon by
 * half its height. The icon must therefore be set before any style or theme is used, and Dispose
 * releases that shared bitmap.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Core.Layers.Interfaces;
using Core.Maps.Interfaces;
using GeoAPI.Geometries;
using ObneNex.Interfaces;
using NetTopologySuite.Features;
using SharpMap.Data;
using SharpMap.Rendering.Thematics;

namespace Core.Layers.GenericOverlay
{
    public class IconLayerMapRenderer : IMapLayerRenderer
    {
        private Core.Layers.Interfaces.ILayerManager _layerManager;
        private Core.Layers.Interfaces.ILayer _geometryLayer;
        private System.Drawing.Bitmap _icon;
        private IMap _map;

        public string Name { get; set; }
        public bool Enabled { get; set; }
        public double Opacity { get; set; }

        public Core.Layers.Interfaces.ILayer Layer
        {
            get { return _geometryLayer; }
            set { _geometryLayer = value; }
        }

        public void Dispose()
        {
            if (_icon != null)
            {
                try
                {
                    // Styles made by GetStyle hold this same Bitmap, so they cannot draw after
                    // Dispose.
                    _icon.Dispose();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("IconLayerMapRenderer "+ex);
                }
            }
        }

        public ICanRenderLayers Viewer { get; set; }
        public bool Visible { get; set; }
        public bool Interactive { get; set; }
        public Dictionary<string, object> Options { get; set; }

        public void UpdateRenderParameters()
        {
            
        }

        public virtual void SetOption(string option, object value)
        {
            Options[option] = value;
        }

        public virtual void ClearOption(string option)
        {
            Options.Remove(option);
        }

        public void SetOptions(string name, object value)
        {
            // Names not listed are ignored, and each as-cast stores null for a value of the wrong
            // type.
            switch (name)
            {
                case "layermanager":
                    {
                        _layerManager = value as Core.Layers.Interfaces.ILayerManager;
                        return;
                    }
                case "icon":
                    {
                        _icon = value as Bitmap;
                        return;
                    }
                case "map":
                    {
                        _map = value as IMap;
                        return;
                    }
            }
        }

        public object GetOptionValue(string name)
        {
            return null;
        }

        public void Init()
        {
            // Layer and _geometryLayer are the same field, so the null check on Layer guards the
            // Name access that follows.
            if (Layer != null && _layerManager != null && _layerManager.LayerByName(_geometryLayer.Name) == null)
            {
                _layerManager.Add(_geometryLayer);
            }
        }

        /// <summary>
        /// Creates a clone of the supplied Geometry layer with all the feature...
        /// </summary>
        /// <param name="layer">Layer to clone</param>
        private Layers.Interfaces.ILayer CreateGeometryLayer(Layers.Interfaces.ILayer layer, string name)
        {
            var geometryLayer = new MyGeometryLayer(name);
            if (layer != null)
            {
                foreach (var loLayerFeature in layer.FeatureCollection.Features)
                {
                    geometryLayer.FeatureCollection.Features.Add(loLayerFeature);
                }
                geometryLayer.FeatureCollection.RefreshExtent();
            }
            return geometryLayer;
        }

        public void Close()
        {
           
        }

        public void Render()
        {
            
        }

        public void SetLayerStyle(object mapLayer)
        {
            
        }

        public object CreateFeatureStyle(object feature)
        {
            // A feature that is not a FeatureDataRow arrives as null, which is harmless because
            // GetStyle never reads its argument.
            return GetStyle(feature as FeatureDataRow);
        }

        private SharpMap.Styles.IStyle GetStyle(FeatureDataRow target)
        {
            // Each call makes a new VectorStyle, but every style shares the one _icon bitmap.
            var style = new SharpMap.Styles.VectorStyle();
            style.Symbol = _icon;
            // Lifts the symbol so its bottom edge sits on the point instead of being centred on
            // it. A 32-pixel icon with offset (0,0) gets (0,-16); integer division turns a
            // 33-pixel icon into -16 as well. A null _icon throws here.
            style.SymbolOffset = new PointF(style.SymbolOffset.X, style.SymbolOffset.Y - style.Symbol.Height/2);
            return style;
        }

        public object CreateTheme()
        {
            // The theme calls GetStyle for each row it draws, so all features share one look.
            var styleDel = new CustomTheme.GetStyleMethod(GetStyle);
            var theme = new CustomTheme(styleDel);
            return theme;
        }

        public event FeatureClickedDelegate FeatureClicked;
        public event FeatureDoubleClickedDelegate FeatureDoubleClicked;

        public List<ILayerFeature> CheckGeometryClicked(Envelope box)
        {
            // No box ever reports a clicked feature, and ClickBox below supplies no size.
            return new List<ILayerFeature>();
        }

        public Size? ClickBox()
        {
            return null;
        }
    }
}
