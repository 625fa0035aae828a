// Stand-in for SharpMap 1.x: the map control. It keeps its Map, follows its size, pans by
// dragging and zooms with the wheel, and raises the map events; drawing shows the background only.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SharpMap.Forms
{
    /// <summary>A control that shows a <see cref="SharpMap.Map"/>.</summary>
    public class MapBox : UserControl
    {
        /// <summary>What a drag with the left button does.</summary>
        public enum Tools
        {
            Pan,
            ZoomIn,
            ZoomOut,
            Query,
            None
        }

        /// <summary>How the map is previewed while it changes.</summary>
        public enum PreviewModes
        {
            Best,
            Fast
        }

        /// <summary>A mouse event with the pointer's world position.</summary>
        public delegate void MouseEventHandler(Coordinate worldPos, MouseEventArgs imagePos);

        /// <summary>The map's zoom changed.</summary>
        public delegate void MapZoomHandler(double zoom);

        private Point _dragStart;
        private bool _dragging;

        /// <summary>Creates the control with an empty map.</summary>
        public MapBox()
        {
            Map = new Map(new Size(Math.Max(1, Width), Math.Max(1, Height)));
            DoubleBuffered = true;
        }

        public new event MouseEventHandler MouseDown;
        public new event MouseEventHandler MouseUp;
        public new event MouseEventHandler MouseMove;

        /// <summary>Raised when the map's zoom changed.</summary>
        public event MapZoomHandler MapZoomChanged;

        /// <summary>Raised when the map has been redrawn.</summary>
        public event EventHandler MapRefreshed;

        /// <summary>The map shown.</summary>
        public Map Map { get; set; }

        /// <summary>Whether a click centres the map on the clicked point.</summary>
        public bool PanOnClick { get; set; }

        /// <summary>Whether the wheel zooms about the pointer.</summary>
        public bool ZoomToPointer { get; set; }

        public PreviewModes PreviewMode { get; set; }

        public Tools ActiveTool { get; set; }

        /// <summary>Redraws the control and raises <see cref="MapRefreshed"/>.</summary>
        public override void Refresh()
        {
            base.Refresh();
            if (MapRefreshed != null)
            {
                MapRefreshed(this, EventArgs.Empty);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            if (Width > 0 && Height > 0)
            {
                Map.Size = ClientSize;
            }
            base.OnResize(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            _dragStart = e.Location;
            _dragging = e.Button == MouseButtons.Left && ActiveTool == Tools.Pan;
            if (MouseDown != null)
            {
                MouseDown(Map.ImageToWorld(e.Location), e);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (MouseMove != null)
            {
                MouseMove(Map.ImageToWorld(e.Location), e);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (_dragging && e.Location != _dragStart)
            {
                var c = Map.Center;
                Map.Center = new Coordinate(c.X - (e.X - _dragStart.X) * Map.PixelSize, c.Y + (e.Y - _dragStart.Y) * Map.PixelSize);
                Refresh();
            }
            else if (PanOnClick && e.Button == MouseButtons.Left)
            {
                Map.Center = Map.ImageToWorld(e.Location);
                Refresh();
            }
            _dragging = false;
            if (MouseUp != null)
            {
                MouseUp(Map.ImageToWorld(e.Location), e);
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            var before = Map.ImageToWorld(e.Location);
            Map.Zoom *= e.Delta > 0 ? 0.5 : 2;
            if (ZoomToPointer)
            {
                var after = Map.ImageToWorld(e.Location);
                Map.Center = new Coordinate(Map.Center.X + before.X - after.X, Map.Center.Y + before.Y - after.Y);
            }
            if (MapZoomChanged != null)
            {
                MapZoomChanged(Map.Zoom);
            }
            Refresh();
        }
    }
}
