/*
 * A window holds a SimpleFeatureView that fills its client area and passes LoadFeatures straight
 * through to it. A static flag, shared by every instance, turns true when a form is built and
 * false when any one is closed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Core.Views.OpenGL
{
    public class SimpelFeatureViewForm : Form
    {
        /// <summary>
        /// The flag is static, so with two forms open, closing one sets it to false.
        /// </summary>
        private static bool _active;
        private System.ComponentModel.IContainer components = null;
        private SimpleFeatureView simpleFeatureView1;

        public static bool Active()
        {
            return _active;
        }

        public SimpelFeatureViewForm()
        {
            _active = true;
            InitializeComponent();
            this.ShowIcon = false;
        }

        protected override void OnClosed(EventArgs e)
        {
            _active = false;
        }

        /// <param name="feats">List of all features. If they are ordered in the right way, they are displayed accordingly. Format: (feature, (layer,drawingOption))</param>
        public void LoadFeatures(IEnumerable<ObneNex.Interfaces.ISelectedFeature> feats, Dictionary<Core.Layers.Interfaces.ILayer, Dictionary<String, object>> drOpt)
        {
            // The view receives the features and the per-layer drawing options unchanged.
            simpleFeatureView1.LoadFeatures(feats, drOpt);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Docks the view to fill the 342x299 client area, with font-based auto scaling.
        /// </summary>
        private void InitializeComponent()
        {
            this.simpleFeatureView1 = new SimpleFeatureView();
            this.SuspendLayout();
            // 
            // simpleFeatureView1
            // 
            this.simpleFeatureView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.simpleFeatureView1.Location = new System.Drawing.Point(0, 0);
            this.simpleFeatureView1.Name = "simpleFeatureView1";
            this.simpleFeatureView1.Size = new System.Drawing.Size(342, 299);
            this.simpleFeatureView1.TabIndex = 0;
            // 
            // SimpelFeatureViewForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(342, 299);
            this.Controls.Add(this.simpleFeatureView1);
            this.Name = "SimpelFeatureViewForm";
            this.Text = "";
            this.ResumeLayout(false);
        }

    }
}
