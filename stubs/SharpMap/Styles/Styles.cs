// Stand-in for SharpMap 1.x: layer styles and themes.
using System;
using System.Drawing;
using SharpMap.Data;
using SharpMap.Styles;

namespace SharpMap.Styles
{
    /// <summary>A style: when it applies.</summary>
    public interface IStyle
    {
        /// <summary>Smallest zoom at which the style applies.</summary>
        double MinVisible { get; set; }

        /// <summary>Largest zoom at which the style applies.</summary>
        double MaxVisible { get; set; }

        /// <summary>Whether the style is used.</summary>
        bool Enabled { get; set; }
    }

    /// <summary>Base class of the styles.</summary>
    [Serializable]
    public class Style : IStyle
    {
        public Style()
        {
            MaxVisible = double.MaxValue;
            Enabled = true;
        }

        public double MinVisible { get; set; }

        public double MaxVisible { get; set; }

        public bool Enabled { get; set; }
    }

    /// <summary>How lines, outlines, fills and point symbols are drawn.</summary>
    [Serializable]
    public class VectorStyle : Style
    {
        /// <summary>Black 1 px line and outline, translucent black fill, no outline, no symbol.</summary>
        public VectorStyle()
        {
            Line = new Pen(Color.Black, 1);
            Outline = new Pen(Color.Black, 1);
            Fill = new SolidBrush(Color.FromArgb(192, Color.Black));
            SymbolScale = 1;
        }

        /// <summary>Pen for lines.</summary>
        public Pen Line { get; set; }

        /// <summary>Pen for outlines.</summary>
        public Pen Outline { get; set; }

        /// <summary>Whether outlines are drawn.</summary>
        public bool EnableOutline { get; set; }

        /// <summary>Brush for polygons and symbols.</summary>
        public Brush Fill { get; set; }

        /// <summary>Image drawn at points.</summary>
        public Image Symbol { get; set; }

        /// <summary>Offset of the symbol in pixels.</summary>
        public PointF SymbolOffset { get; set; }

        /// <summary>Rotation of the symbol in degrees.</summary>
        public float SymbolRotation { get; set; }

        /// <summary>Scale of the symbol.</summary>
        public float SymbolScale { get; set; }

        /// <summary>A copy with its own pens and brush.</summary>
        public VectorStyle Clone()
        {
            var copy = (VectorStyle)MemberwiseClone();
            copy.Line = Line == null ? null : (Pen)Line.Clone();
            copy.Outline = Outline == null ? null : (Pen)Outline.Clone();
            copy.Fill = Fill == null ? null : (Brush)Fill.Clone();
            return copy;
        }
    }

    /// <summary>How labels are drawn.</summary>
    [Serializable]
    public class LabelStyle : Style
    {
        /// <summary>Black text.</summary>
        public LabelStyle()
        {
            ForeColor = Color.Black;
        }

        /// <summary>Label font.</summary>
        public Font Font { get; set; }

        /// <summary>Text colour.</summary>
        public Color ForeColor { get; set; }

        /// <summary>Pen drawn round the text, or null.</summary>
        public Pen Halo { get; set; }

        /// <summary>Offset of the label in pixels.</summary>
        public PointF Offset { get; set; }

        /// <summary>Whether overlapping labels are left out.</summary>
        public bool CollisionDetection { get; set; }
    }
}

namespace SharpMap.Rendering.Thematics
{
    /// <summary>Gives each feature its style.</summary>
    public interface ITheme
    {
        /// <summary>The style of the feature.</summary>
        IStyle GetStyle(FeatureDataRow attribute);
    }

    /// <summary>A theme that asks a delegate for each feature's style.</summary>
    public class CustomTheme : ITheme
    {
        /// <summary>Returns a feature's style, or null for the default style.</summary>
        public delegate IStyle GetStyleMethod(FeatureDataRow dr);

        private readonly GetStyleMethod _getStyle;

        /// <summary>Uses the given delegate.</summary>
        public CustomTheme(GetStyleMethod getStyleMethod)
        {
            _getStyle = getStyleMethod;
        }

        /// <summary>Style used when the delegate returns null.</summary>
        public IStyle DefaultStyle { get; set; }

        public IStyle GetStyle(FeatureDataRow row)
        {
            return _getStyle(row) ?? DefaultStyle;
        }
    }
}
