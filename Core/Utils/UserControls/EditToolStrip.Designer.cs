namespace Core.Utils.UserControls
{
	partial class EditToolStrip
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new PlaceholderResourceManager(typeof(EditToolStrip));
			this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.selectToolButton = new System.Windows.Forms.ToolStripButton();
			this.moveUpDownToolButton = new System.Windows.Forms.ToolStripButton();
			this.moveLeftRightToolButton = new System.Windows.Forms.ToolStripButton();
			this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
			this.toolStripContainer1.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStripContainer1
			// 
			// 
			// toolStripContainer1.ContentPanel
			// 
			this.toolStripContainer1.ContentPanel.Size = new System.Drawing.Size(979, 261);
			this.toolStripContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.toolStripContainer1.Location = new System.Drawing.Point(0, 0);
			this.toolStripContainer1.Name = "toolStripContainer1";
			this.toolStripContainer1.Size = new System.Drawing.Size(979, 300);
			this.toolStripContainer1.TabIndex = 0;
			this.toolStripContainer1.Text = "toolStripContainer1";
			// 
			// toolStripContainer1.TopToolStripPanel
			// 
			this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
			// 
			// toolStrip1
			// 
			this.toolStrip1.Dock = System.Windows.Forms.DockStyle.None;
			this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectToolButton,
            this.moveUpDownToolButton,
            this.moveLeftRightToolButton});
			this.toolStrip1.Location = new System.Drawing.Point(3, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(151, 39);
			this.toolStrip1.TabIndex = 0;
			this.toolStrip1.Text = "Modules";
			// 
			// selectToolButton
			// 
			this.selectToolButton.CheckOnClick = true;
			this.selectToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.selectToolButton.Image = ((System.Drawing.Image)(resources.GetObject("selectToolButton.Image")));
			this.selectToolButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.selectToolButton.Name = "selectToolButton";
			this.selectToolButton.Size = new System.Drawing.Size(36, 36);
			this.selectToolButton.Tag = "Select";
			this.selectToolButton.Text = "Select tool";
			this.selectToolButton.Click += new System.EventHandler(this.OnToolButtonClick);
			// 
			// moveUpDownToolButton
			// 
			this.moveUpDownToolButton.CheckOnClick = true;
			this.moveUpDownToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.moveUpDownToolButton.Image = ((System.Drawing.Image)(resources.GetObject("moveUpDownToolButton.Image")));
			this.moveUpDownToolButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.moveUpDownToolButton.Name = "moveUpDownToolButton";
			this.moveUpDownToolButton.Size = new System.Drawing.Size(36, 36);
			this.moveUpDownToolButton.Tag = "Move feature vertically";
			this.moveUpDownToolButton.Text = "Move feature vertically tool";
			this.moveUpDownToolButton.ToolTipText = "Move feature vertically tool";
			this.moveUpDownToolButton.Click += new System.EventHandler(this.OnToolButtonClick);
			// 
			// moveLeftRightToolButton
			// 
			this.moveLeftRightToolButton.CheckOnClick = true;
			this.moveLeftRightToolButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.moveLeftRightToolButton.Image = ((System.Drawing.Image)(resources.GetObject("moveLeftRightToolButton.Image")));
			this.moveLeftRightToolButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.moveLeftRightToolButton.Name = "moveLeftRightToolButton";
			this.moveLeftRightToolButton.Size = new System.Drawing.Size(36, 36);
			this.moveLeftRightToolButton.Tag = "Move feature";
			this.moveLeftRightToolButton.Text = "Move feature horizontally tool";
			this.moveLeftRightToolButton.ToolTipText = "Move feature horizontally tool";
			this.moveLeftRightToolButton.Click += new System.EventHandler(this.OnToolButtonClick);
			// 
			// EditToolStrip
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.toolStripContainer1);
			this.Name = "EditToolStrip";
			this.Size = new System.Drawing.Size(979, 300);
			this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
			this.toolStripContainer1.TopToolStripPanel.PerformLayout();
			this.toolStripContainer1.ResumeLayout(false);
			this.toolStripContainer1.PerformLayout();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.ToolStripContainer toolStripContainer1;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton moveUpDownToolButton;
		private System.Windows.Forms.ToolStripButton moveLeftRightToolButton;
		private System.Windows.Forms.ToolStripButton selectToolButton;
	}
}
