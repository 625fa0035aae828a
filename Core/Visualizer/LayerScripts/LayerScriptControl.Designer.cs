namespace Core.Visualizer.LayerScripts
{
    partial class LayerScriptControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.mainPage = new System.Windows.Forms.TabPage();
            this.groupBoxConfiguration = new System.Windows.Forms.GroupBox();
            this.panelConfiguration = new System.Windows.Forms.Panel();
            this.buttonQuery = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.comboBoxScript = new System.Windows.Forms.ComboBox();
            this.groupBoxLayers = new System.Windows.Forms.GroupBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tabControlScripting = new System.Windows.Forms.TabControl();
            this.mainPage.SuspendLayout();
            this.groupBoxConfiguration.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBoxLayers.SuspendLayout();
            this.panel1.SuspendLayout();
            this.tabControlScripting.SuspendLayout();
            this.SuspendLayout();
            // 
            // mainPage
            // 
            this.mainPage.Controls.Add(this.groupBoxConfiguration);
            this.mainPage.Controls.Add(this.groupBox1);
            this.mainPage.Controls.Add(this.groupBoxLayers);
            this.mainPage.Location = new System.Drawing.Point(4, 22);
            this.mainPage.Name = "mainPage";
            this.mainPage.Padding = new System.Windows.Forms.Padding(3);
            this.mainPage.Size = new System.Drawing.Size(949, 259);
            this.mainPage.TabIndex = 0;
            this.mainPage.Text = "Script";
            this.mainPage.UseVisualStyleBackColor = true;
            // 
            // groupBoxConfiguration
            // 
            this.groupBoxConfiguration.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxConfiguration.Controls.Add(this.panelConfiguration);
            this.groupBoxConfiguration.Location = new System.Drawing.Point(349, 9);
            this.groupBoxConfiguration.Name = "groupBoxConfiguration";
            this.groupBoxConfiguration.Size = new System.Drawing.Size(594, 244);
            this.groupBoxConfiguration.TabIndex = 4;
            this.groupBoxConfiguration.TabStop = false;
            this.groupBoxConfiguration.Text = "Configuration";
            this.groupBoxConfiguration.Visible = false;
            // 
            // panelConfiguration
            // 
            this.panelConfiguration.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelConfiguration.Location = new System.Drawing.Point(3, 16);
            this.panelConfiguration.Name = "panelConfiguration";
            this.panelConfiguration.Size = new System.Drawing.Size(588, 225);
            this.panelConfiguration.TabIndex = 0;
            // 
            // buttonQuery
            // 
            this.buttonQuery.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonQuery.Location = new System.Drawing.Point(0, 138);
            this.buttonQuery.Name = "buttonQuery";
            this.buttonQuery.Size = new System.Drawing.Size(138, 31);
            this.buttonQuery.TabIndex = 3;
            this.buttonQuery.Text = "Run script";
            this.buttonQuery.UseVisualStyleBackColor = true;
            this.buttonQuery.Click += new System.EventHandler(this.buttonQuery_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.comboBoxScript);
            this.groupBox1.Location = new System.Drawing.Point(6, 9);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(337, 47);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Name";
            // 
            // comboBoxScript
            // 
            this.comboBoxScript.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxScript.FormattingEnabled = true;
            this.comboBoxScript.Location = new System.Drawing.Point(7, 20);
            this.comboBoxScript.Name = "comboBoxScript";
            this.comboBoxScript.Size = new System.Drawing.Size(324, 21);
            this.comboBoxScript.TabIndex = 0;
            this.comboBoxScript.SelectedIndexChanged += new System.EventHandler(this.comboBoxScript_SelectedIndexChanged);
            // 
            // groupBoxLayers
            // 
            this.groupBoxLayers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBoxLayers.Controls.Add(this.panel1);
            this.groupBoxLayers.Location = new System.Drawing.Point(6, 62);
            this.groupBoxLayers.Name = "groupBoxLayers";
            this.groupBoxLayers.Size = new System.Drawing.Size(337, 188);
            this.groupBoxLayers.TabIndex = 0;
            this.groupBoxLayers.TabStop = false;
            this.groupBoxLayers.Text = "Layers";
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.Controls.Add(this.tableLayoutPanel1);
            this.panel1.Controls.Add(this.buttonQuery);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 16);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(331, 169);
            this.panel1.TabIndex = 0;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 29.90936F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 70.09064F));
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 22.22222F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 77.77778F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(331, 134);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // tabControlScripting
            // 
            this.tabControlScripting.Controls.Add(this.mainPage);
            this.tabControlScripting.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControlScripting.Location = new System.Drawing.Point(0, 0);
            this.tabControlScripting.Name = "tabControlScripting";
            this.tabControlScripting.SelectedIndex = 0;
            this.tabControlScripting.Size = new System.Drawing.Size(957, 285);
            this.tabControlScripting.TabIndex = 0;
            // 
            // LayerScriptControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tabControlScripting);
            this.Name = "LayerScriptControl";
            this.Size = new System.Drawing.Size(957, 285);
            this.mainPage.ResumeLayout(false);
            this.groupBoxConfiguration.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBoxLayers.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.tabControlScripting.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.TabPage mainPage;
        private System.Windows.Forms.Button buttonQuery;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox comboBoxScript;
        private System.Windows.Forms.GroupBox groupBoxLayers;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TabControl tabControlScripting;
        private System.Windows.Forms.GroupBox groupBoxConfiguration;
        private System.Windows.Forms.Panel panelConfiguration;
    }
}
