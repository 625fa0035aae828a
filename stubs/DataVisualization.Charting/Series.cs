// Stand-in for the Chart control of System.Windows.Forms.DataVisualization, which Mono does not
// implement: a series of data points, drawn as points, a line or a filled area.
using System;
using System.Drawing;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    /// <summary>One point of a series: its X value, its Y values and how it is drawn.</summary>
    public class DataPoint : ChartElement
    {
        private Color _color = Color.Empty;
        private string _markerImage = string.Empty;

        public DataPoint(double xValue, double yValue)
        {
            XValue = xValue;
            YValues = new[] { yValue };
        }

        public double XValue { get; set; }

        public double[] YValues { get; set; }

        /// <summary>The colour of the point, and of the stretch of line or area that ends at it.</summary>
        public Color Color
        {
            get { return _color; }
            set { _color = value; Invalidate(); }
        }

        public Color BorderColor { get; set; } = Color.Empty;

        /// <summary>The name of a chart image drawn centred on the point; empty for none.</summary>
        public string MarkerImage
        {
            get { return _markerImage; }
            set { _markerImage = value ?? string.Empty; Invalidate(); }
        }
    }

    public class DataPointCollection : ChartElementCollection<DataPoint>
    {
        internal DataPointCollection(Series series) : base(series)
        {
        }

        /// <summary>Adds a point and returns its index.</summary>
        public int AddXY(double xValue, double yValue)
        {
            Add(new DataPoint(xValue, yValue));
            return Count - 1;
        }
    }

    /// <summary>A series of points drawn in one chart area.</summary>
    public class Series : ChartNamedElement
    {
        private SeriesChartType _chartType = SeriesChartType.Line;
        private Color _color = Color.Empty;

        public Series()
        {
            Points = new DataPointCollection(this);
        }

        public Series(string name) : this()
        {
            Name = name;
        }

        public DataPointCollection Points { get; private set; }

        /// <summary>The name of the chart area; an empty or unknown name means the first area.</summary>
        public string ChartArea { get; set; } = string.Empty;

        public SeriesChartType ChartType
        {
            get { return _chartType; }
            set { _chartType = value; Invalidate(); }
        }

        /// <summary>The colour of points that have none of their own; empty picks one by the series' place.</summary>
        public Color Color
        {
            get { return _color; }
            set { _color = value; Invalidate(); }
        }

        public string Legend { get; set; } = string.Empty;

        public string LegendText { get; set; } = string.Empty;

        public bool IsVisibleInLegend { get; set; } = true;

        /// <summary>Puts the points in order of their X value ("X") or first Y value ("Y").</summary>
        public void Sort(PointSortOrder pointSortOrder, string sortBy)
        {
            Func<DataPoint, double> key;
            if (sortBy == "X")
                key = p => p.XValue;
            else if (sortBy == "Y")
                key = p => p.YValues[0];
            else
                throw new ArgumentException("Points can be sorted by \"X\" or \"Y\", not by '" + sortBy + "'.", "sortBy");

            var sorted = (pointSortOrder == PointSortOrder.Ascending ? Points.OrderBy(key) : Points.OrderByDescending(key)).ToList();
            Points.Clear();
            foreach (var point in sorted)
                Points.Add(point);
        }
    }
}
