// Stand-in for the DockPanelSuite 3.x theme package ThemeVS2005 (not served): a plain theme whose
// panes draw their tabs and captions as flat boxes with text. A dock window's splitter resizes the
// window when dragged; the drag indicators are inert, so windows can't be re-docked by dragging.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    /// <summary>
    /// The smallest theme a DockPanel accepts: set it on DockPanel.Theme before any content is shown.
    /// </summary>
    public class VS2005Theme : ThemeBase
    {
        /// <summary>Fills every factory of the extender with the plain parts below.</summary>
        public VS2005Theme()
        {
            Skin = new DockPanelSkin();
            var factory = new PlainFactory();
            Extender.DockPaneStripFactory = factory;
            Extender.DockPaneCaptionFactory = factory;
            Extender.AutoHideStripFactory = factory;
            Extender.AutoHideWindowFactory = factory;
            Extender.DockWindowFactory = factory;
            Extender.WindowSplitterControlFactory = factory;
            Extender.DockPaneSplitterControlFactory = factory;
            Extender.DockIndicatorFactory = factory;
            Extender.DockOutlineFactory = factory;
            Extender.PaneIndicatorFactory = factory;
            Extender.PanelIndicatorFactory = factory;
        }
    }

    internal sealed class PlainFactory :
        DockPanelExtender.IDockPaneStripFactory, DockPanelExtender.IDockPaneCaptionFactory,
        DockPanelExtender.IAutoHideStripFactory, DockPanelExtender.IAutoHideWindowFactory,
        DockPanelExtender.IDockWindowFactory, DockPanelExtender.IWindowSplitterControlFactory,
        DockPanelExtender.IDockPaneSplitterControlFactory, DockPanelExtender.IDockIndicatorFactory,
        DockPanelExtender.IDockOutlineFactory, DockPanelExtender.IPaneIndicatorFactory,
        DockPanelExtender.IPanelIndicatorFactory
    {
        public DockPaneStripBase CreateDockPaneStrip(DockPane pane) => new PlainStrip(pane);
        public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane) => new PlainCaption(pane);
        public AutoHideStripBase CreateAutoHideStrip(DockPanel panel) => new PlainAutoHideStrip(panel);
        public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel) => new DockPanel.AutoHideWindowControl(panel);
        public DockWindow CreateDockWindow(DockPanel panel, DockState state) => new PlainDockWindow(panel, state);
        public SplitterBase CreateSplitterControl(ISplitterHost host) => new PlainSplitter(host);
        public DockPane.SplitterControlBase CreateSplitterControl(DockPane pane) => new DockPane.SplitterControlBase(pane);
        public DockPanel.DockDragHandler.DockIndicator CreateDockIndicator(DockPanel.DockDragHandler handler) => new DockPanel.DockDragHandler.DockIndicator(handler);
        public DockOutlineBase CreateDockOutline() => new PlainOutline();
        public DockPanel.IPaneIndicator CreatePaneIndicator(ThemeBase theme) => new PlainIndicator();
        public DockPanel.IPanelIndicator CreatePanelIndicator(DockStyle style, ThemeBase theme) => new PlainIndicator();
    }

    internal sealed class PlainDockWindow : DockWindow
    {
        public PlainDockWindow(DockPanel panel, DockState state) : base(panel, state) { }
    }

    /// <summary>
    /// A splitter that moves its window's edge to where the mouse lets it go: the offset, kept
    /// within the window's drag limits, goes to the window's MoveSplitter, which sets the dock
    /// panel's portion of that side (as DockPanelSuite's own themes do after their drag outline).
    /// </summary>
    internal sealed class PlainSplitter : SplitterBase
    {
        private readonly ISplitterHost host;
        private Point pressed;

        public PlainSplitter(ISplitterHost host)
        {
            this.host = host;
        }

        protected override int SplitterSize => 4;

        protected override void OnMouseDown(MouseEventArgs e)
        {
            pressed = e.Location;
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            Rectangle limit = host.DragLimitBounds, bounds = RectangleToScreen(ClientRectangle);
            if (e.Button != MouseButtons.Left || limit.Width <= 0 || limit.Height <= 0)
                return;
            int offset = host.IsVertical
                ? Math.Max(limit.Left, Math.Min(limit.Right - bounds.Width, bounds.X + e.X - pressed.X)) - bounds.X
                : Math.Max(limit.Top, Math.Min(limit.Bottom - bounds.Height, bounds.Y + e.Y - pressed.Y)) - bounds.Y;
            if (offset != 0)
                host.MoveSplitter(offset);
        }
    }

    internal sealed class PlainOutline : DockOutlineBase
    {
        protected override void OnShow() { }
        protected override void OnClose() { }
    }

    /// <summary>A drag indicator that is never hit, so a drag never docks anywhere new.</summary>
    internal sealed class PlainIndicator : Control, DockPanel.IPaneIndicator, DockPanel.IPanelIndicator, DockPanel.IHitTest
    {
        public GraphicsPath DisplayingGraphicsPath { get; } = new GraphicsPath();
        public DockStyle Status { get; set; }
        public DockStyle HitTest(Point pt) => DockStyle.None;
    }

    /// <summary>Tabs of equal width, the active one drawn light.</summary>
    internal sealed class PlainStrip : DockPaneStripBase
    {
        private const int TabHeight = 20;

        public PlainStrip(DockPane pane) : base(pane)
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
        }

        protected override int MeasureHeight() => TabHeight;

        protected override void OnRefreshChanges() => Invalidate();

        protected override void EnsureTabVisible(IDockContent content) { }

        private Rectangle TabRect(int index)
        {
            int width = Tabs.Count == 0 ? Width : System.Math.Max(1, Width / Tabs.Count);
            return new Rectangle(index * width, 0, width, TabHeight);
        }

        protected override int HitTest(Point point)
        {
            for (int i = 0; i < Tabs.Count; i++)
                if (TabRect(i).Contains(point))
                    return i;
            return -1;
        }

        protected override Rectangle GetTabBounds(Tab tab)
        {
            for (int i = 0; i < Tabs.Count; i++)
                if (Tabs[i] == tab)
                    return TabRect(i);
            return Rectangle.Empty;
        }

        public override GraphicsPath GetOutline(int index)
        {
            var path = new GraphicsPath();
            path.AddRectangle(RectangleToScreen(TabRect(index)));
            return path;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(SystemColors.Control);
            for (int i = 0; i < Tabs.Count; i++)
            {
                var rect = TabRect(i);
                if (Tabs[i].Content == DockPane.ActiveContent)
                    e.Graphics.FillRectangle(SystemBrushes.ControlLightLight, rect);
                e.Graphics.DrawRectangle(SystemPens.ControlDark, rect.X, rect.Y, rect.Width - 1, rect.Height - 1);
                TextRenderer.DrawText(e.Graphics, Tabs[i].Content.DockHandler.TabText, Font, rect, SystemColors.ControlText,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
            }
        }
    }

    /// <summary>A caption bar with the pane's caption text and no buttons.</summary>
    internal sealed class PlainCaption : DockPaneCaptionBase
    {
        public PlainCaption(DockPane pane) : base(pane) { }

        protected override int MeasureHeight() => 18;

        protected override void OnRefreshChanges() => Invalidate();

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.Clear(DockPane.IsActivated ? SystemColors.ActiveCaption : SystemColors.InactiveCaption);
            TextRenderer.DrawText(e.Graphics, DockPane.CaptionText, Font, ClientRectangle, SystemColors.ControlText,
                TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
        }
    }

    /// <summary>
    /// An auto-hide strip that stays hidden (Mono ignores the region that would let the panes
    /// show through it), so auto-hidden contents get no tab.
    /// </summary>
    internal sealed class PlainAutoHideStrip : AutoHideStripBase
    {
        public PlainAutoHideStrip(DockPanel panel) : base(panel)
        {
            Visible = false;
        }

        protected override void SetVisibleCore(bool value) => base.SetVisibleCore(false);

        protected override int MeasureHeight() => 22;

        protected override IDockContent HitTest(Point point) => null;

        protected override Rectangle GetTabBounds(Tab tab) => Rectangle.Empty;
    }
}
