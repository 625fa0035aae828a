/*
 * A Windows Forms window whose three example buttons each call Compute with a fixed path and
 * inner-corner count. Compute builds a new CalibrateChessBoards, loads boards from the given
 * directory, and only if Calibrate succeeds passes that directory and its results subfolder to
 * Process. Draw separately scales a bitmap into a picture box.
 */
namespace Telviren.Vision.CameraCalibration
{
	#region Using Directives

    using System;
    using System.IO;
	using Emgu.CV;
	using Emgu.CV.UI;
    using System.Windows.Forms;
	using System.Drawing;

	#endregion

	// ------------------------------------------------------------------------
    public class CameraCalibForm : Form
    {
        /// <summary>
        /// Replaced on every Compute, so each run starts with no boards.
        /// </summary>
        CalibrateChessBoards _calib;

        private System.ComponentModel.IContainer components = null;
        private Button example1;
        private GroupBox groupBoxExamples;
        private PictureBox pictureBoxResult;
        private Button example2;
        private Button example3;

        public CameraCalibForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// width is the number of inner corners per row and height the number per column.
        /// Undistorted copies go to a "results" subfolder.
        /// </summary>
        public void Compute(string url, int width, int height)
        {
            _calib = new CalibrateChessBoards();
            // Rows come from height and columns from width, so example 1's (10, 7) gives 7 rows
            // and 10 columns.
            _calib.ChessBoardRows = height;
            _calib.ChessBoardCols = width;
            _calib.Input(new DirectoryInfo(url));
			// When Calibrate returns false, Process is skipped.
			if (!_calib.Calibrate())
				return;
			// Input has already run and GetFiles does not recurse, so files in the results folder
			// are never read as boards here.
			_calib.Process(new DirectoryInfo(url), new DirectoryInfo(url + @"\results"));
        }

        /// <summary>
        /// Stretches bmp to the box size without keeping its aspect ratio. Nearest neighbour keeps
        /// pixels sharp.
        /// </summary>
        public void Draw(Bitmap bmp, PictureBox pbox)
        {
            // Each call allocates a new bitmap of the box's current pixel size and assigns it as
            // the box image.
            Bitmap newImage = new Bitmap(pbox.Width, pbox.Height);
            using (Graphics g = Graphics.FromImage(newImage))
            {
                g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
                g.DrawImage(bmp, new Rectangle(Point.Empty, newImage.Size));
                pbox.Image = newImage;
            }
        }
        private void example1_Click(object sender, EventArgs e)
        {
            // A relative path resolves against the working directory.
            Compute("../../../example1.png", 10, 7);
        }

        private void example2_Click(object sender, EventArgs e)
        {
            Compute("../../../example2.png", 9, 6);
        }

        private void example3_Click(object sender, EventArgs e)
        {
            Compute(@"C:\Users\demo\Desktop\calibrate", 7, 7);
        }

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so it is still null here and only the
            // base Dispose runs.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.example1 = new Button();
            this.groupBoxExamples = new GroupBox();
            this.example2 = new Button();
            this.pictureBoxResult = new PictureBox();
            this.example3 = new Button();
            this.groupBoxExamples.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxResult)).BeginInit();
            this.SuspendLayout();
            // 
            // example1
            // 
            this.example1.Location = new Point(6, 19);
            this.example1.Name = "example1";
            this.example1.Size = new Size(75, 23);
            this.example1.TabIndex = 0;
            this.example1.Text = "Example 1";
            this.example1.UseVisualStyleBackColor = true;
            this.example1.Click += new EventHandler(this.example1_Click);
            // 
            // groupBoxExamples
            // 
            this.groupBoxExamples.Controls.Add(this.example3);
            this.groupBoxExamples.Controls.Add(this.example2);
            this.groupBoxExamples.Controls.Add(this.example1);
            this.groupBoxExamples.Location = new Point(660, 12);
            this.groupBoxExamples.Name = "groupBoxExamples";
            this.groupBoxExamples.Size = new Size(100, 124);
            this.groupBoxExamples.TabIndex = 1;
            this.groupBoxExamples.TabStop = false;
            this.groupBoxExamples.Text = "Examples";
            // 
            // example2
            // 
            this.example2.Location = new Point(7, 49);
            this.example2.Name = "example2";
            this.example2.Size = new Size(75, 23);
            this.example2.TabIndex = 1;
            this.example2.Text = "Example 2";
            this.example2.UseVisualStyleBackColor = true;
            this.example2.Click += new EventHandler(this.example2_Click);
            // 
            // pictureBoxResult
            // 
            this.pictureBoxResult.BackgroundImageLayout = ImageLayout.Stretch;
            this.pictureBoxResult.Location = new Point(13, 13);
            this.pictureBoxResult.Name = "pictureBoxResult";
            this.pictureBoxResult.Size = new Size(625, 564);
            this.pictureBoxResult.TabIndex = 2;
            this.pictureBoxResult.TabStop = false;
            // 
            // example3
            // 
            this.example3.Location = new Point(6, 78);
            this.example3.Name = "example3";
            this.example3.Size = new Size(75, 23);
            this.example3.TabIndex = 2;
            this.example3.Text = "Example 3";
            this.example3.UseVisualStyleBackColor = true;
            this.example3.Click += new EventHandler(this.example3_Click);
            // 
            // CameraCalibForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(791, 638);
            this.Controls.Add(this.pictureBoxResult);
            this.Controls.Add(this.groupBoxExamples);
            this.Name = "CameraCalibForm";
            this.Text = "Form1";
            this.groupBoxExamples.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxResult)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
