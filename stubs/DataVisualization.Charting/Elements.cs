// Stand-in for the Chart control of System.Windows.Forms.DataVisualization, which Mono does not
// implement: the element base classes, the named collections, the named images and the enums.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>A part of a chart; a change to it redraws the chart that holds it.</summary>
    public abstract class ChartElement
    {
        /// <summary>The chart or the element that holds this one.</summary>
        internal object Parent;

        internal Chart Owner
        {
            get { return Parent as Chart ?? (Parent as ChartElement)?.Owner; }
        }

        internal void Invalidate()
        {
            Owner?.Invalidate();
        }
    }

    /// <summary>A chart element found by its name.</summary>
    public abstract class ChartNamedElement : ChartElement
    {
        public string Name { get; set; }
    }

    /// <summary>Elements of a chart in order; adding or taking one out redraws the chart.</summary>
    public class ChartElementCollection<T> : Collection<T> where T : ChartElement
    {
        private readonly object _owner;

        internal ChartElementCollection(object owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, T item)
        {
            item.Parent = _owner;
            base.InsertItem(index, item);
            Changed();
        }

        protected override void SetItem(int index, T item)
        {
            item.Parent = _owner;
            base.SetItem(index, item);
            Changed();
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            Changed();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            Changed();
        }

        private void Changed()
        {
            (_owner as Chart ?? (_owner as ChartElement)?.Owner)?.Invalidate();
        }
    }

    /// <summary>Named elements, also found by name; an unknown name is refused.</summary>
    public class ChartNamedElementCollection<T> : ChartElementCollection<T> where T : ChartNamedElement
    {
        internal ChartNamedElementCollection(object owner) : base(owner)
        {
        }

        public T this[string name]
        {
            get
            {
                T element = FindByName(name);
                if (element == null)
                    throw new ArgumentException("A chart element with the name '" + name + "' could not be found in the '" + GetType().Name + "'.");
                return element;
            }
        }

        public T FindByName(string name)
        {
            return this.FirstOrDefault(e => e.Name == name);
        }
    }

    public class ChartAreaCollection : ChartNamedElementCollection<ChartArea>
    {
        internal ChartAreaCollection(Chart chart) : base(chart)
        {
        }
    }

    public class SeriesCollection : ChartNamedElementCollection<Series>
    {
        internal SeriesCollection(Chart chart) : base(chart)
        {
        }

        /// <summary>Adds a new series of the given name, drawn in the first chart area.</summary>
        public Series Add(string name)
        {
            var series = new Series(name);
            Add(series);
            return series;
        }
    }

    public class NamedImagesCollection : ChartNamedElementCollection<NamedImage>
    {
        internal NamedImagesCollection(Chart chart) : base(chart)
        {
        }
    }

    /// <summary>An image that chart areas and points name as their background or marker.</summary>
    public class NamedImage : ChartNamedElement
    {
        public NamedImage(string name, Image image)
        {
            Name = name;
            Image = image;
        }

        public Image Image { get; set; }
    }

    public enum SeriesChartType
    {
        Point,
        Line,
        Area
    }

    public enum PointSortOrder
    {
        Ascending,
        Descending
    }

    public enum ChartImageWrapMode
    {
        Tile,
        Scaled
    }

    public enum ChartImageAlignmentStyle
    {
        TopLeft,
        Center
    }

    public enum ScrollBarButtonStyles
    {
        None,
        All
    }
}
