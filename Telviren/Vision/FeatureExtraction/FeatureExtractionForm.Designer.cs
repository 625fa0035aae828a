namespace Telviren.Vision.FeatureExtraction
{
    partial class FeatureExtractionForm
    {
        /// <summary>
        /// Variable del diseñador necesaria.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Limpiar los recursos que se estén usando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben eliminar; false en caso contrario, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código generado por el diseñador de Windows Forms

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.panAndZoomPictureBoxSrc = new Emgu.CV.UI.PanAndZoomPictureBox();
            this.panAndZoomPictureBox1 = new Emgu.CV.UI.PanAndZoomPictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.panAndZoomPictureBoxSrc)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panAndZoomPictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // panAndZoomPictureBoxSrc
            // 
            this.panAndZoomPictureBoxSrc.Location = new System.Drawing.Point(13, 13);
            this.panAndZoomPictureBoxSrc.Name = "panAndZoomPictureBoxSrc";
            this.panAndZoomPictureBoxSrc.Size = new System.Drawing.Size(345, 452);
            this.panAndZoomPictureBoxSrc.TabIndex = 0;
            this.panAndZoomPictureBoxSrc.TabStop = false;
            // 
            // panAndZoomPictureBox1
            // 
            this.panAndZoomPictureBox1.Location = new System.Drawing.Point(384, 12);
            this.panAndZoomPictureBox1.Name = "panAndZoomPictureBox1";
            this.panAndZoomPictureBox1.Size = new System.Drawing.Size(349, 452);
            this.panAndZoomPictureBox1.TabIndex = 1;
            this.panAndZoomPictureBox1.TabStop = false;
            // 
            // FeatureExtractionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(934, 477);
            this.Controls.Add(this.panAndZoomPictureBox1);
            this.Controls.Add(this.panAndZoomPictureBoxSrc);
            this.Name = "FeatureExtractionForm";
            this.Text = "Feature Extracion Form";
            ((System.ComponentModel.ISupportInitialize)(this.panAndZoomPictureBoxSrc)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panAndZoomPictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Emgu.CV.UI.PanAndZoomPictureBox panAndZoomPictureBoxSrc;
        private Emgu.CV.UI.PanAndZoomPictureBox panAndZoomPictureBox1;
    }
}
