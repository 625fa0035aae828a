namespace Core.Utils.FDO.EasyBuilder
{
    partial class EasyBuilderForm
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.url_textbox = new System.Windows.Forms.TextBox();
            this.url_label = new System.Windows.Forms.Label();
            this.connect = new System.Windows.Forms.Button();
            this.provider_combobox = new System.Windows.Forms.ComboBox();
            this.Disconnect_button = new System.Windows.Forms.Button();
            this.schema_box = new System.Windows.Forms.ComboBox();
            this.getFeatures_button = new System.Windows.Forms.Button();
            this.schemalabel = new System.Windows.Forms.Label();
            this.featureclass_combo = new System.Windows.Forms.ComboBox();
            this.proplabel = new System.Windows.Forms.Label();
            this.featureclasslabel = new System.Windows.Forms.Label();
            this.prop_button = new System.Windows.Forms.Button();
            this.propbox = new System.Windows.Forms.ComboBox();
            this.query_button = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // url_textbox
            // 
            this.url_textbox.Location = new System.Drawing.Point(74, 41);
            this.url_textbox.Name = "url_textbox";
            this.url_textbox.Size = new System.Drawing.Size(398, 20);
            this.url_textbox.TabIndex = 0;
            this.url_textbox.Text = "FeatureServer=http://203.0.113.41:8080/geoserver/wfs";
            // 
            // url_label
            // 
            this.url_label.AutoSize = true;
            this.url_label.Location = new System.Drawing.Point(48, 42);
            this.url_label.Name = "url_label";
            this.url_label.Size = new System.Drawing.Size(20, 13);
            this.url_label.TabIndex = 1;
            this.url_label.Text = "Url";
            // 
            // connect
            // 
            this.connect.Location = new System.Drawing.Point(496, 13);
            this.connect.Name = "connect";
            this.connect.Size = new System.Drawing.Size(75, 23);
            this.connect.TabIndex = 2;
            this.connect.Text = "Connect";
            this.connect.UseVisualStyleBackColor = true;
            this.connect.Click += new System.EventHandler(this.connect_Click);
            // 
            // provider_combobox
            // 
            this.provider_combobox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.provider_combobox.FormattingEnabled = true;
            this.provider_combobox.Location = new System.Drawing.Point(74, 13);
            this.provider_combobox.Name = "provider_combobox";
            this.provider_combobox.Size = new System.Drawing.Size(398, 21);
            this.provider_combobox.TabIndex = 3;
            // 
            // Disconnect_button
            // 
            this.Disconnect_button.Location = new System.Drawing.Point(496, 37);
            this.Disconnect_button.Name = "Disconnect_button";
            this.Disconnect_button.Size = new System.Drawing.Size(75, 23);
            this.Disconnect_button.TabIndex = 4;
            this.Disconnect_button.Text = "Disconnect";
            this.Disconnect_button.UseVisualStyleBackColor = true;
            this.Disconnect_button.Click += new System.EventHandler(this.Disconnect_button_Click);
            // 
            // schema_box
            // 
            this.schema_box.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.schema_box.FormattingEnabled = true;
            this.schema_box.Location = new System.Drawing.Point(74, 101);
            this.schema_box.Name = "schema_box";
            this.schema_box.Size = new System.Drawing.Size(367, 21);
            this.schema_box.TabIndex = 5;
            this.schema_box.SelectedIndexChanged += new System.EventHandler(this.schema_box_SelectedIndexChanged);
            // 
            // getFeatures_button
            // 
            this.getFeatures_button.Location = new System.Drawing.Point(460, 101);
            this.getFeatures_button.Name = "getFeatures_button";
            this.getFeatures_button.Size = new System.Drawing.Size(111, 23);
            this.getFeatures_button.TabIndex = 6;
            this.getFeatures_button.Text = "Get FeatureClasses";
            this.getFeatures_button.UseVisualStyleBackColor = true;
            this.getFeatures_button.Click += new System.EventHandler(this.getFeatures_button_Click);
            // 
            // schemalabel
            // 
            this.schemalabel.AutoSize = true;
            this.schemalabel.Location = new System.Drawing.Point(22, 106);
            this.schemalabel.Name = "schemalabel";
            this.schemalabel.Size = new System.Drawing.Size(46, 13);
            this.schemalabel.TabIndex = 7;
            this.schemalabel.Text = "Schema";
            // 
            // featureclass_combo
            // 
            this.featureclass_combo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.featureclass_combo.FormattingEnabled = true;
            this.featureclass_combo.Location = new System.Drawing.Point(74, 129);
            this.featureclass_combo.Name = "featureclass_combo";
            this.featureclass_combo.Size = new System.Drawing.Size(367, 21);
            this.featureclass_combo.TabIndex = 8;
            // 
            // proplabel
            // 
            this.proplabel.AutoSize = true;
            this.proplabel.Location = new System.Drawing.Point(16, 163);
            this.proplabel.Name = "proplabel";
            this.proplabel.Size = new System.Drawing.Size(46, 13);
            this.proplabel.TabIndex = 9;
            this.proplabel.Text = "Property";
            // 
            // featureclasslabel
            // 
            this.featureclasslabel.AutoSize = true;
            this.featureclasslabel.Location = new System.Drawing.Point(0, 132);
            this.featureclasslabel.Name = "featureclasslabel";
            this.featureclasslabel.Size = new System.Drawing.Size(68, 13);
            this.featureclasslabel.TabIndex = 10;
            this.featureclasslabel.Text = "FeatureClass";
            // 
            // prop_button
            // 
            this.prop_button.Location = new System.Drawing.Point(460, 126);
            this.prop_button.Name = "prop_button";
            this.prop_button.Size = new System.Drawing.Size(111, 23);
            this.prop_button.TabIndex = 11;
            this.prop_button.Text = "Get Properties";
            this.prop_button.UseVisualStyleBackColor = true;
            this.prop_button.Click += new System.EventHandler(this.prop_button_Click);
            // 
            // propbox
            // 
            this.propbox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.propbox.FormattingEnabled = true;
            this.propbox.Location = new System.Drawing.Point(74, 157);
            this.propbox.Name = "propbox";
            this.propbox.Size = new System.Drawing.Size(497, 21);
            this.propbox.TabIndex = 12;
            // 
            // query_button
            // 
            this.query_button.Location = new System.Drawing.Point(74, 197);
            this.query_button.Name = "query_button";
            this.query_button.Size = new System.Drawing.Size(75, 23);
            this.query_button.TabIndex = 13;
            this.query_button.Text = "Add Layer";
            this.query_button.UseVisualStyleBackColor = true;
            this.query_button.Click += new System.EventHandler(this.query_button_Click);
            // 
            // EasyBuilderForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(594, 349);
            this.Controls.Add(this.query_button);
            this.Controls.Add(this.propbox);
            this.Controls.Add(this.prop_button);
            this.Controls.Add(this.featureclasslabel);
            this.Controls.Add(this.proplabel);
            this.Controls.Add(this.featureclass_combo);
            this.Controls.Add(this.schemalabel);
            this.Controls.Add(this.getFeatures_button);
            this.Controls.Add(this.schema_box);
            this.Controls.Add(this.Disconnect_button);
            this.Controls.Add(this.provider_combobox);
            this.Controls.Add(this.connect);
            this.Controls.Add(this.url_label);
            this.Controls.Add(this.url_textbox);
            this.Name = "EasyBuilderForm";
            this.Text = "FDO SimpleBuilder";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox url_textbox;
        private System.Windows.Forms.Label url_label;
        private System.Windows.Forms.Button connect;
        private System.Windows.Forms.ComboBox provider_combobox;
        private System.Windows.Forms.Button Disconnect_button;
        private System.Windows.Forms.ComboBox schema_box;
        private System.Windows.Forms.Button getFeatures_button;
        private System.Windows.Forms.Label schemalabel;
        private System.Windows.Forms.ComboBox featureclass_combo;
        private System.Windows.Forms.Label proplabel;
        private System.Windows.Forms.Label featureclasslabel;
        private System.Windows.Forms.Button prop_button;
        private System.Windows.Forms.ComboBox propbox;
        private System.Windows.Forms.Button query_button;

    }
}
