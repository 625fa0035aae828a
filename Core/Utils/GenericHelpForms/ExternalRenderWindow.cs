using System;
using System.Windows.Forms;
using Core.Models.Types;
using Core.Utils.Types;
using WorkFlow.Interfaces;
using WorkFlow.Operators.Interfaces;

namespace Core.Utils.GenericHelpForms
{
    /// <summary>
    /// A window of its own that shows the images of one camera, or the pictures a workflow hands
    /// it as its view.
    /// </summary>
    public class ExternalRenderWindow : Form, IWorkFlowView
    {
        private readonly PictureBox _picture = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };

        public CameraWindow CameraWindow { get; set; }

        public ExternalRenderWindow()
        {
            Controls.Add(_picture);
        }

        /// <summary>
        /// May be called from any thread; the picture is replaced on the window's thread.
        /// </summary>
        public void SetImage(LordeTec image)
        {
            var bitmap = GenericFunctions.LordeTec2Bitmap(image);
            if (bitmap == null || IsDisposed)
                return;
            if (InvokeRequired)
                BeginInvoke(new Action(() => ShowBitmap(bitmap)));
            else
                ShowBitmap(bitmap);
        }

        public void SetWorkFlowResult(IPacket p)
        {
            var image = p.Data() as LordeTec;
            if (image != null)
                SetImage(image);
        }

        public IPacket GetWorkFlowResult()
        {
            return null;
        }

        private void ShowBitmap(System.Drawing.Bitmap bitmap)
        {
            var old = _picture.Image;
            _picture.Image = bitmap;
            if (old != null)
                old.Dispose();
        }
    }
}
