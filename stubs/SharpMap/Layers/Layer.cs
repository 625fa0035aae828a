// Stand-in for SharpMap 1.x: the layer interface, the layer base class and the layer list.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using SharpMap.Data.Providers;

namespace SharpMap.Layers
{
    /// <summary>A layer of a <see cref="Map"/>.</summary>
    public interface ILayer
    {
        /// <summary>Name of the layer.</summary>
        string LayerName { get; set; }

        /// <summary>Whether the layer is drawn.</summary>
        bool Enabled { get; set; }

        /// <summary>Smallest zoom at which the layer is drawn.</summary>
        double MinVisible { get; set; }

        /// <summary>Largest zoom at which the layer is drawn.</summary>
        double MaxVisible { get; set; }

        /// <summary>Spatial reference id of the layer's data.</summary>
        int SRID { get; set; }

        /// <summary>Extent of the layer in map coordinates.</summary>
        Envelope Envelope { get; }

        /// <summary>Draws the layer; the stand-in draws nothing.</summary>
        void Render(Graphics g, Map map);
    }

    /// <summary>Base class of the layers.</summary>
    public abstract class Layer : ILayer, IDisposable
    {
        protected Layer()
        {
            Enabled = true;
            MaxVisible = double.MaxValue;
            SRID = -1;
        }

        public string LayerName { get; set; }

        public bool Enabled { get; set; }

        public double MinVisible { get; set; }

        public double MaxVisible { get; set; }

        public int SRID { get; set; }

        /// <summary>Transformation from the data's coordinates to the map's.</summary>
        public ICoordinateTransformation CoordinateTransformation { get; set; }

        public abstract Envelope Envelope { get; }

        /// <summary>Whether <see cref="Dispose"/> has been called.</summary>
        public bool IsDisposed { get; private set; }

        public virtual void Render(Graphics g, Map map)
        {
        }

        public virtual void Dispose()
        {
            IsDisposed = true;
        }

        public override string ToString()
        {
            return LayerName;
        }

        /// <summary>The provider's extent, transformed to map coordinates.</summary>
        protected Envelope ProviderExtents(IProvider provider)
        {
            if (provider == null)
            {
                return null;
            }
            var wasOpen = provider.IsOpen;
            if (!wasOpen)
            {
                provider.Open();
            }
            try
            {
                var box = provider.GetExtents();
                return CoordinateTransformation == null ? box : GeometryTransform.TransformBox(box, CoordinateTransformation.MathTransform);
            }
            finally
            {
                if (!wasOpen)
                {
                    provider.Close();
                }
            }
        }
    }

    /// <summary>The layers of a map, also found by name (ignoring case).</summary>
    public class LayerCollection : Collection<ILayer>
    {
        /// <summary>The first layer of the given name, or null.</summary>
        public ILayer this[string layerName]
        {
            get
            {
                foreach (var layer in this)
                {
                    if (string.Equals(layer.LayerName, layerName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return layer;
                    }
                }
                return null;
            }
        }
    }
}
