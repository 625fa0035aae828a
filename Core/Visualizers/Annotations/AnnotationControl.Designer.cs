namespace Core.Visualizers.Annotations
{
    partial class AnnotationControl
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.txtTitel = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.txtDescription = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.lvAttachments = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.lbAddAttachment = new System.Windows.Forms.LinkLabel();
            this.lbDeleteAttachment = new System.Windows.Forms.LinkLabel();
            this.ofdAnnotation = new System.Windows.Forms.OpenFileDialog();
            this.icbIcons = new Core.Utils.UserControls.ImageComboBox();
            this.btDeleteAnnotation = new System.Windows.Forms.ToolStripButton();
            this.btPreviousAnnotation = new System.Windows.Forms.ToolStripButton();
            this.btNextAnnotation = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btEditAnnotation = new System.Windows.Forms.ToolStripButton();
            this.btCancelEdit = new System.Windows.Forms.ToolStripButton();
            this.btSaveEdit = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripDropDownButton1 = new System.Windows.Forms.ToolStripDropDownButton();
            this.fdsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btAddAnnotation = new System.Windows.Forms.ToolStripButton();
            this.exportToExcelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtTitel
            // 
            this.txtTitel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTitel.Enabled = false;
            this.txtTitel.Location = new System.Drawing.Point(3, 77);
            this.txtTitel.Name = "txtTitel";
            this.txtTitel.Size = new System.Drawing.Size(542, 20);
            this.txtTitel.TabIndex = 2;
            this.txtTitel.TextChanged += new System.EventHandler(this.txtTitel_TextChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(0, 61);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(27, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Titel";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 115);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(67, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Omschrijving";
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(551, 61);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(34, 13);
            this.label3.TabIndex = 5;
            this.label3.Text = "Icoon";
            // 
            // txtDescription
            // 
            this.txtDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDescription.Enabled = false;
            this.txtDescription.Location = new System.Drawing.Point(3, 131);
            this.txtDescription.Multiline = true;
            this.txtDescription.Name = "txtDescription";
            this.txtDescription.Size = new System.Drawing.Size(432, 129);
            this.txtDescription.TabIndex = 9;
            this.txtDescription.TextChanged += new System.EventHandler(this.txtDescription_TextChanged);
            // 
            // label4
            // 
            this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(437, 115);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(44, 13);
            this.label4.TabIndex = 10;
            this.label4.Text = "Bijlagen";
            // 
            // lvAttachments
            // 
            this.lvAttachments.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Right)));
            this.lvAttachments.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.lvAttachments.Enabled = false;
            this.lvAttachments.Location = new System.Drawing.Point(439, 132);
            this.lvAttachments.Name = "lvAttachments";
            this.lvAttachments.Size = new System.Drawing.Size(293, 128);
            this.lvAttachments.TabIndex = 11;
            this.lvAttachments.UseCompatibleStateImageBehavior = false;
            this.lvAttachments.View = System.Windows.Forms.View.Details;
            this.lvAttachments.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.lvAttachments_MouseDoubleClick);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Text = "Bestand";
            // 
            // lbAddAttachment
            // 
            this.lbAddAttachment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbAddAttachment.AutoSize = true;
            this.lbAddAttachment.Enabled = false;
            this.lbAddAttachment.Location = new System.Drawing.Point(487, 115);
            this.lbAddAttachment.Name = "lbAddAttachment";
            this.lbAddAttachment.Size = new System.Drawing.Size(58, 13);
            this.lbAddAttachment.TabIndex = 13;
            this.lbAddAttachment.TabStop = true;
            this.lbAddAttachment.Text = "toevoegen";
            this.lbAddAttachment.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbAddAttachment_LinkClicked);
            // 
            // lbDeleteAttachment
            // 
            this.lbDeleteAttachment.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.lbDeleteAttachment.AutoSize = true;
            this.lbDeleteAttachment.Enabled = false;
            this.lbDeleteAttachment.Location = new System.Drawing.Point(548, 115);
            this.lbDeleteAttachment.Name = "lbDeleteAttachment";
            this.lbDeleteAttachment.Size = new System.Drawing.Size(61, 13);
            this.lbDeleteAttachment.TabIndex = 14;
            this.lbDeleteAttachment.TabStop = true;
            this.lbDeleteAttachment.Text = "verwijderen";
            this.lbDeleteAttachment.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbDeleteAttachment_LinkClicked);
            // 
            // ofdAnnotation
            // 
            this.ofdAnnotation.Filter = "annotation file|*.annotations.xml";
            // 
            // icbIcons
            // 
            this.icbIcons.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.icbIcons.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this.icbIcons.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.icbIcons.Enabled = false;
            this.icbIcons.FormattingEnabled = true;
            this.icbIcons.ImageList = null;
            this.icbIcons.Location = new System.Drawing.Point(551, 77);
            this.icbIcons.Name = "icbIcons";
            this.icbIcons.Size = new System.Drawing.Size(181, 21);
            this.icbIcons.TabIndex = 15;
            this.icbIcons.SelectedIndexChanged += new System.EventHandler(this.icbIcons_SelectedIndexChanged);
            // 
            // btDeleteAnnotation
            // 
            this.btDeleteAnnotation.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btDeleteAnnotation.Enabled = false;
            this.btDeleteAnnotation.Image = Properties.Resources.page_delete;
            this.btDeleteAnnotation.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btDeleteAnnotation.Name = "btDeleteAnnotation";
            this.btDeleteAnnotation.Size = new System.Drawing.Size(52, 52);
            this.btDeleteAnnotation.Text = "toolStripButton1";
            this.btDeleteAnnotation.ToolTipText = "Annotatie Verwijderen";
            this.btDeleteAnnotation.Click += new System.EventHandler(this.btDeleteAnnotation_Click);
            // 
            // btPreviousAnnotation
            // 
            this.btPreviousAnnotation.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btPreviousAnnotation.Enabled = false;
            this.btPreviousAnnotation.Image = Properties.Resources.arrow_left;
            this.btPreviousAnnotation.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btPreviousAnnotation.Name = "btPreviousAnnotation";
            this.btPreviousAnnotation.Size = new System.Drawing.Size(52, 52);
            this.btPreviousAnnotation.ToolTipText = "Vorige Annotatie";
            this.btPreviousAnnotation.Click += new System.EventHandler(this.btPreviousAnnotation_Click);
            // 
            // btNextAnnotation
            // 
            this.btNextAnnotation.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btNextAnnotation.Enabled = false;
            this.btNextAnnotation.Image = Properties.Resources.arrow_right;
            this.btNextAnnotation.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btNextAnnotation.Name = "btNextAnnotation";
            this.btNextAnnotation.Size = new System.Drawing.Size(52, 52);
            this.btNextAnnotation.ToolTipText = "Volgende Annotatie";
            this.btNextAnnotation.Click += new System.EventHandler(this.btNextAnnotation_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(6, 55);
            // 
            // btEditAnnotation
            // 
            this.btEditAnnotation.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btEditAnnotation.Enabled = false;
            this.btEditAnnotation.Image = Properties.Resources.page_edit;
            this.btEditAnnotation.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btEditAnnotation.Name = "btEditAnnotation";
            this.btEditAnnotation.Size = new System.Drawing.Size(52, 52);
            this.btEditAnnotation.Text = "Edit Annotation";
            this.btEditAnnotation.Click += new System.EventHandler(this.btEditAnnotation_Click);
            // 
            // btCancelEdit
            // 
            this.btCancelEdit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btCancelEdit.Enabled = false;
            this.btCancelEdit.Image = Properties.Resources.cancel_edit;
            this.btCancelEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btCancelEdit.Name = "btCancelEdit";
            this.btCancelEdit.Size = new System.Drawing.Size(52, 52);
            this.btCancelEdit.Text = "Cancel Edit";
            this.btCancelEdit.Click += new System.EventHandler(this.btCancelEdit_Click);
            // 
            // btSaveEdit
            // 
            this.btSaveEdit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btSaveEdit.Enabled = false;
            this.btSaveEdit.Image = Properties.Resources.page_save;
            this.btSaveEdit.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btSaveEdit.Name = "btSaveEdit";
            this.btSaveEdit.Size = new System.Drawing.Size(52, 52);
            this.btSaveEdit.Text = "Save Edit";
            this.btSaveEdit.Click += new System.EventHandler(this.btSaveEdit_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(6, 55);
            // 
            // toolStripDropDownButton1
            // 
            this.toolStripDropDownButton1.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.toolStripDropDownButton1.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fdsToolStripMenuItem,
            this.exportToExcelToolStripMenuItem});
            this.toolStripDropDownButton1.Image = Properties.Resources.folder_document;
            this.toolStripDropDownButton1.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.toolStripDropDownButton1.Name = "toolStripDropDownButton1";
            this.toolStripDropDownButton1.Size = new System.Drawing.Size(61, 52);
            this.toolStripDropDownButton1.Text = "Export";
            // 
            // fdsToolStripMenuItem
            // 
            this.fdsToolStripMenuItem.Name = "fdsToolStripMenuItem";
            this.fdsToolStripMenuItem.Size = new System.Drawing.Size(242, 22);
            this.fdsToolStripMenuItem.Text = "Export Annotations By Category";
            this.fdsToolStripMenuItem.Click += new System.EventHandler(this.export_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(48, 48);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btAddAnnotation,
            this.btDeleteAnnotation,
            this.btPreviousAnnotation,
            this.btNextAnnotation,
            this.toolStripSeparator1,
            this.btEditAnnotation,
            this.btCancelEdit,
            this.btSaveEdit,
            this.toolStripSeparator2,
            this.toolStripDropDownButton1});
            this.toolStrip1.Location = new System.Drawing.Point(0, 0);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(735, 55);
            this.toolStrip1.TabIndex = 0;
            this.toolStrip1.Text = "Annotations";
            // 
            // btAddAnnotation
            // 
            this.btAddAnnotation.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btAddAnnotation.Enabled = false;
            this.btAddAnnotation.Image = Properties.Resources.page_add;
            this.btAddAnnotation.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.btAddAnnotation.Name = "btAddAnnotation";
            this.btAddAnnotation.Size = new System.Drawing.Size(52, 52);
            this.btAddAnnotation.Text = "toolStripButton1";
            this.btAddAnnotation.ToolTipText = "Annotatie toevoegen";
            this.btAddAnnotation.Click += new System.EventHandler(this.btAddAnnotation_Click);
            // 
            // exportToExcelToolStripMenuItem
            // 
            this.exportToExcelToolStripMenuItem.Name = "exportToExcelToolStripMenuItem";
            this.exportToExcelToolStripMenuItem.Size = new System.Drawing.Size(242, 22);
            this.exportToExcelToolStripMenuItem.Text = "Export to Excel";
            this.exportToExcelToolStripMenuItem.Click += new System.EventHandler(this.exportToExcelToolStripMenuItem_Click);
            // 
            // AnnotationControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.icbIcons);
            this.Controls.Add(this.lbDeleteAttachment);
            this.Controls.Add(this.lbAddAttachment);
            this.Controls.Add(this.lvAttachments);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.txtDescription);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.txtTitel);
            this.Controls.Add(this.toolStrip1);
            this.Name = "AnnotationControl";
            this.Size = new System.Drawing.Size(735, 260);
            this.DoubleClick += new System.EventHandler(this.AnnotationControl_DoubleClick);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox txtTitel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtDescription;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ListView lvAttachments;
        private System.Windows.Forms.LinkLabel lbAddAttachment;
        private System.Windows.Forms.LinkLabel lbDeleteAttachment;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private Core.Utils.UserControls.ImageComboBox icbIcons;
        private System.Windows.Forms.OpenFileDialog ofdAnnotation;
        private System.Windows.Forms.ToolStripButton btDeleteAnnotation;
        private System.Windows.Forms.ToolStripButton btPreviousAnnotation;
        private System.Windows.Forms.ToolStripButton btNextAnnotation;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripButton btEditAnnotation;
        private System.Windows.Forms.ToolStripButton btCancelEdit;
        private System.Windows.Forms.ToolStripButton btSaveEdit;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButton1;
        private System.Windows.Forms.ToolStripMenuItem fdsToolStripMenuItem;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btAddAnnotation;
        private System.Windows.Forms.ToolStripMenuItem exportToExcelToolStripMenuItem;
    }
}
