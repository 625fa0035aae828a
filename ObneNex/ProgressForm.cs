/*
 * Provides a small fixed dialog without a control box. Message maps straight to the form's title
 * text and Progress to the progress bar's Value.
 */
using System.Windows.Forms;
using System.Drawing;

namespace ObneNex
{
    public class ProgressForm : Form
    {
        public string Message
        {
            get
            {
                return Text;
            }
            set
            {
                Text = value;
            }
        }

        public int Progress
        {
            get
            {
                return progressBar1.Value;
            }
            set
            {
                // The bar keeps its default range of 0 to 100, and WinForms throws
                // ArgumentOutOfRangeException for a value outside it.
                progressBar1.Value = value;
            }
        }

        public ProgressForm()
        {
            InitializeComponent();
        }
        #region Windows Form Designer generated code
        private ProgressBar progressBar1;

        private System.ComponentModel.IContainer components = null;
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(12, 12);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(472, 23);
            this.progressBar1.TabIndex = 0;
            // 
            // ProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(496, 45);
            this.ControlBox = false;
            this.Controls.Add(this.progressBar1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ProgressForm";
            this.Text = "Please wait...";
            this.ResumeLayout(false);
        }
        #endregion
    }
}
