namespace Core.Visualizers.Recorder
{
  partial class RecorderControl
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
      this.btnViewLive = new System.Windows.Forms.Button();
      this.btnRecording = new System.Windows.Forms.Button();
      this.btnStartStopRecording = new System.Windows.Forms.Button();
      this.btnMark = new System.Windows.Forms.Button();
      this.lblFPS = new System.Windows.Forms.Label();
      this.bAddRecordingSummary = new System.Windows.Forms.Button();
      this.iconPanel = new Core.Utils.UserControls.IconPanel();
      this.SuspendLayout();
      // 
      // btnViewLive
      // 
      this.btnViewLive.Location = new System.Drawing.Point(3, 213);
      this.btnViewLive.Name = "btnViewLive";
      this.btnViewLive.Size = new System.Drawing.Size(124, 39);
      this.btnViewLive.TabIndex = 0;
      this.btnViewLive.Text = "Live";
      this.btnViewLive.UseVisualStyleBackColor = true;
      this.btnViewLive.Visible = false;
      this.btnViewLive.Click += new System.EventHandler(this.btnViewLive_Click);
      // 
      // btnRecording
      // 
      this.btnRecording.Location = new System.Drawing.Point(3, 257);
      this.btnRecording.Name = "btnRecording";
      this.btnRecording.Size = new System.Drawing.Size(124, 39);
      this.btnRecording.TabIndex = 1;
      this.btnRecording.Text = "Recording";
      this.btnRecording.UseVisualStyleBackColor = true;
      this.btnRecording.Visible = false;
      this.btnRecording.Click += new System.EventHandler(this.btnRecording_Click);
      // 
      // btnStartStopRecording
      // 
      this.btnStartStopRecording.BackColor = System.Drawing.Color.Lime;
      this.btnStartStopRecording.Location = new System.Drawing.Point(3, 3);
      this.btnStartStopRecording.Name = "btnStartStopRecording";
      this.btnStartStopRecording.Size = new System.Drawing.Size(124, 113);
      this.btnStartStopRecording.TabIndex = 2;
      this.btnStartStopRecording.Text = "Start recording";
      this.btnStartStopRecording.UseVisualStyleBackColor = false;
      this.btnStartStopRecording.Click += new System.EventHandler(this.btnStartStopRecording_Click);
      // 
      // btnMark
      // 
      this.btnMark.Location = new System.Drawing.Point(3, 125);
      this.btnMark.Name = "btnMark";
      this.btnMark.Size = new System.Drawing.Size(124, 39);
      this.btnMark.TabIndex = 4;
      this.btnMark.Text = "Mark";
      this.btnMark.UseVisualStyleBackColor = true;
      this.btnMark.Click += new System.EventHandler(this.btnMark_Click);
      // 
      // lblFPS
      //
      this.lblFPS.AutoSize = true;
      this.lblFPS.Location = new System.Drawing.Point(86, 301);
      this.lblFPS.MinimumSize = new System.Drawing.Size(40, 13);
      this.lblFPS.Name = "lblFPS";
      this.lblFPS.Size = new System.Drawing.Size(40, 13);
      this.lblFPS.TabIndex = 7;
      this.lblFPS.Text = "0 fps";
      this.lblFPS.Visible = false;
      // 
      // bAddRecordingSummary
      // 
      this.bAddRecordingSummary.Location = new System.Drawing.Point(3, 169);
      this.bAddRecordingSummary.Name = "bAddRecordingSummary";
      this.bAddRecordingSummary.Size = new System.Drawing.Size(124, 39);
      this.bAddRecordingSummary.TabIndex = 8;
      this.bAddRecordingSummary.Text = "Add Recording Summary";
      this.bAddRecordingSummary.UseVisualStyleBackColor = true;
      this.bAddRecordingSummary.Click += new System.EventHandler(this.bAddRecordingSummary_Click);
      // 
      // iconPanel
      // 
      this.iconPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.iconPanel.Location = new System.Drawing.Point(132, 3);
      this.iconPanel.Name = "iconPanel";
      this.iconPanel.Size = new System.Drawing.Size(201, 319);
      this.iconPanel.TabIndex = 9;
      // 
      // RecorderControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.iconPanel);
      this.Controls.Add(this.bAddRecordingSummary);
      this.Controls.Add(this.lblFPS);
      this.Controls.Add(this.btnMark);
      this.Controls.Add(this.btnStartStopRecording);
      this.Controls.Add(this.btnRecording);
      this.Controls.Add(this.btnViewLive);
      this.Name = "RecorderControl";
      this.Size = new System.Drawing.Size(336, 325);
      this.Load += new System.EventHandler(this.RecorderControl_Load);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private System.Windows.Forms.Button btnViewLive;
    private System.Windows.Forms.Button btnRecording;
    private System.Windows.Forms.Button btnStartStopRecording;
    private System.Windows.Forms.Button btnMark;
    private System.Windows.Forms.Label lblFPS;
    private Utils.UserControls.IconPanel iconPanel;
    private System.Windows.Forms.Button bAddRecordingSummary; 
  }
}
