/*
 * Fills a user control with one CollapsibleControl docked to fill it, holding four titled sections
 * that each wrap their own ToolboxContentControl.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TestPanelFlyout
{
  public class ToolboxPanel : UserControl
  {
    private System.ComponentModel.IContainer components = null;
    /// <summary>
    /// Created in InitializeComponent, so it stays null until that call has run.
    /// </summary>
    private CollapsibleControl collapsibleControl1;

    public ToolboxPanel()
    {
      // Must run first, or the AddSection calls below throw NullReferenceException on
      // collapsibleControl1.
      InitializeComponent();

      // One variable is reused: each section is handed to AddSection before the next one replaces
      // it, so sections are added in title order 1 to 4.
      CollapsibleControlSection section = new CollapsibleControlSection("Toolbox Controls", new ToolboxContentControl());
      this.collapsibleControl1.AddSection(section);
      section = new CollapsibleControlSection("Toolbox Controls 2", new ToolboxContentControl());
      this.collapsibleControl1.AddSection(section);
      section = new CollapsibleControlSection("Toolbox Controls 3", new ToolboxContentControl());
      this.collapsibleControl1.AddSection(section);
      section = new CollapsibleControlSection("Toolbox Controls 4", new ToolboxContentControl());
      this.collapsibleControl1.AddSection(section);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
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
      this.collapsibleControl1 = new CollapsibleControl();
      this.SuspendLayout();
      // 
      // collapsibleControl1
      // 
      this.collapsibleControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.collapsibleControl1.Location = new System.Drawing.Point(0, 0);
      this.collapsibleControl1.Name = "collapsibleControl1";
      this.collapsibleControl1.Size = new System.Drawing.Size(242, 512);
      this.collapsibleControl1.TabIndex = 0;
      // 
      // ToolboxPanel
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.collapsibleControl1);
      this.Name = "ToolboxPanel";
      this.Size = new System.Drawing.Size(242, 512);
      this.ResumeLayout(false);

    }

    #endregion
  }
}
