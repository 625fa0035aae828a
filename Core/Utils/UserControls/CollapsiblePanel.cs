using System;
using System.Drawing;
using System.Windows.Forms;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// A panel with a header button that folds its content away and opens it again; the content
    /// goes into ContentPanel and takes ContentSize when open.
    /// </summary>
    public class CollapsiblePanel : UserControl
    {
        private readonly Button _header = new Button { Dock = DockStyle.Top, Height = 22, FlatStyle = FlatStyle.Flat, TextAlign = ContentAlignment.MiddleLeft };
        private Size _contentSize = new Size(300, 100);
        private PanelState _panelState = PanelState.Collapsed;

        public CollapsiblePanel()
        {
            ContentPanel = new Panel { Dock = DockStyle.Fill };
            Controls.Add(ContentPanel);
            Controls.Add(_header);
            _header.Click += (s, e) => PanelState = PanelState == PanelState.Expanded ? PanelState.Collapsed : PanelState.Expanded;
            ApplyState();
        }

        public Panel ContentPanel { get; private set; }

        public string HeaderText
        {
            get { return _header.Text; }
            set { _header.Text = value; }
        }

        /// <summary>The size of the content area while the panel is open.</summary>
        public Size ContentSize
        {
            get { return _contentSize; }
            set
            {
                _contentSize = value;
                ApplyState();
            }
        }

        public PanelState PanelState
        {
            get { return _panelState; }
            set
            {
                _panelState = value;
                ApplyState();
            }
        }

        private void ApplyState()
        {
            ContentPanel.Visible = _panelState == PanelState.Expanded;
            Height = _header.Height + (_panelState == PanelState.Expanded ? _contentSize.Height : 0);
            Width = System.Math.Max(Width, _contentSize.Width);
        }
    }
}
