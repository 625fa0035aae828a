using System;
using System.Drawing;
using System.Windows.Forms;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// A drop-down tool strip button that is also checked and unchecked by a click, like a
    /// ToolStripButton with CheckOnClick.
    /// </summary>
    public class CheckableToolStripDropDownButton : ToolStripDropDownButton
    {
        private bool _checked;

        public bool Checked
        {
            get { return _checked; }
            set
            {
                _checked = value;
                Invalidate();
            }
        }

        protected override void OnClick(EventArgs e)
        {
            Checked = !Checked;
            base.OnClick(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_checked)
                e.Graphics.DrawRectangle(SystemPens.Highlight, 0, 0, Width - 1, Height - 1);
        }
    }
}
