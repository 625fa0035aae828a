/*
 * Pairs a text box holding an address with an Open button that passes the address to
 * Process.Start. Text edits, including those made by setting Value, raise ValueChanged.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// A link address that can be typed and opened with the program the system links to it.
    /// </summary>
    public class HyperlinkControl : UserControl
    {
        private readonly TextBox _text = new TextBox { Dock = DockStyle.Fill };

        public HyperlinkControl()
        {
            // Sizes the control to the height of the single-line text box.
            Height = _text.Height;
            var open = new Button { Text = "Open", Dock = DockStyle.Right, Width = 50 };
            open.Click += (s, e) =>
            {
                // An empty box does nothing. Any other text is passed on as is, and text that
                // names no file or registered handler makes Process.Start throw.
                if (!string.IsNullOrEmpty(Value))
                {
                    Process.Start(Value);
                }
            };
            _text.TextChanged += (s, e) =>
            {
                if (ValueChanged != null)
                {
                    ValueChanged(this, EventArgs.Empty);
                }
            };
            Controls.Add(_text);
            Controls.Add(open);
        }

        public event EventHandler ValueChanged;

        public string Value
        {
            get { return _text.Text; }
            // Null is stored as empty text.
            set { _text.Text = value ?? string.Empty; }
        }
    }
}
