/*
 * Dialog that lists proposed layer names with their feature counts, each with a checkbox, next to
 * a column chart of the same counts. Accept becomes true only through the Accept button. Layers
 * then returns the checked names. The dictionary constructor fills the list and stores the counts
 * for Plot, which needs them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;
using Core.Layers.IO.Filters;
using Core.Layers.IO.Writers;
using Core.Layers.IO.Readers;
using NetTopologySuite.Features;
using System;
using ObneNex.Interfaces;

namespace Core.Layers.Scripting.Splitting
{
	public class NewSplitLayerForm : Form
	{
		#region Private Members
		
		private Dictionary<string, int> _layers;
		#endregion

		private System.ComponentModel.IContainer components;
		private Button buttonDecline;
		private Button buttonAccept;
		private ListView listView1;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
		private TableLayoutPanel tableLayoutPanel1;
		private Panel panel1;
		private Button buttonSelectAll;
		private Button buttonDeselectAll;

        public bool Accept { get; private set; }

        /// <summary>
        /// Builds a new list on each read from the currently checked rows, in display order; it is
        /// empty if nothing is checked.
        /// </summary>
        public List<string> Layers
        {
            get 
            {
                var list = new List<string>();

                for ( int i = 0; i != listView1.CheckedItems.Count; i++ )
                {
                    list.Add(listView1.CheckedItems[i].Text);
                }

                return list; 
            }
        }

		private bool _columns = true;

		public NewSplitLayerForm()
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// For { "roads": 12, "rivers": 4 } this adds the rows "roads | 12" and "rivers | 4" and
		/// two chart columns of height 12 and 4. BeginUpdate and EndUpdate keep the list from
		/// repainting per row.
		/// </summary>
		public NewSplitLayerForm(Dictionary <string, int> newLayers, ISplitType splittype)
		{
			InitializeComponent();
			this.listView1.BeginUpdate();
			foreach ( KeyValuePair <string, int> pair in newLayers )
			{
				var item = this.listView1.Items.Add(pair.Key);
				item.SubItems.Add(pair.Value.ToString());
			}
			this.listView1.EndUpdate();
			// Must be stored before Plot, which reads it; with the parameterless constructor it
			// stays null and Plot would throw.
			this._layers = newLayers;
			Plot();
		}

        void buttonAccept_Click(object sender, EventArgs e)
        {
            Accept = true;
            this.Close();
        }

        void buttonDecline_Click(object sender, EventArgs e)
        {
            // Closing the window any other way also leaves Accept false, its default.
            Accept = false;
            this.Close();
        }
		
		/// <summary>
		/// The column series reads each pair's Value as height and the category axis reads each Key
		/// as label. Both bind to the same list, so column i sits under label i. The chart fills
		/// the third table column.
		/// </summary>
		public void Plot()
		{
			var plotView = new OxyPlot.WindowsForms.Plot() ;
			var plotModel = new OxyPlot.PlotModel();

			var list = this._layers.ToList();
			 
			var serie = new OxyPlot.Series.ColumnSeries() 
			{ 
				ItemsSource = list, 
				ValueField = "Value" 
			} ;
			plotModel.Series.Add(serie);
			 
			plotModel.Axes.Add(new OxyPlot.Axes.CategoryAxis() 
			{ 
				ItemsSource = list,
				LabelField = "Key" 
			});
			 
			plotView.Model = plotModel ;

			plotView.Dock = DockStyle.Fill;
			this.tableLayoutPanel1.Controls.Add(plotView, 2, 0);
		}

        void buttonSelectAll_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in this.listView1.Items)
            {
                item.Checked = true;
            }
        }

        void buttonDeselectAll_Click(object sender, EventArgs e)
        {
            foreach (ListViewItem item in this.listView1.Items)
            {
                item.Checked = false;
            }
        }

		 void buttonAxisFlip_Click(object sender, EventArgs e)
		{
			this._columns = ! this._columns;
			Plot();
			var control = tableLayoutPanel1.GetControlFromPosition(2,0);
			tableLayoutPanel1.Controls.Remove(control);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The table has three fixed columns of 150, 400 and 252 pixels. They hold the button
		/// panel, the checkbox list and the chart.
		/// </summary>
		private void InitializeComponent()
		{
			this.buttonDecline = new Button();
			this.buttonAccept = new Button();
			this.listView1 = new ListView();
			this.columnHeader1 = new ColumnHeader();
			this.columnHeader2 = new ColumnHeader();
			this.tableLayoutPanel1 = new TableLayoutPanel();
			this.panel1 = new Panel();
			this.buttonDeselectAll = new Button();
			this.buttonSelectAll = new Button();
			this.tableLayoutPanel1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonDecline
			// 
			this.buttonDecline.Location = new System.Drawing.Point(3, 96);
			this.buttonDecline.Name = "buttonDecline";
			this.buttonDecline.Size = new System.Drawing.Size(138, 23);
			this.buttonDecline.TabIndex = 1;
			this.buttonDecline.Text = "Decline";
			this.buttonDecline.UseVisualStyleBackColor = true;
			this.buttonDecline.Click += new EventHandler(this.buttonDecline_Click);
			// 
			// buttonAccept
			// 
			this.buttonAccept.Location = new System.Drawing.Point(3, 67);
			this.buttonAccept.Name = "buttonAccept";
			this.buttonAccept.Size = new System.Drawing.Size(138, 23);
			this.buttonAccept.TabIndex = 0;
			this.buttonAccept.Text = "Accept";
			this.buttonAccept.UseVisualStyleBackColor = true;
			this.buttonAccept.Click += new EventHandler(this.buttonAccept_Click);
			// 
			// listView1
			// 
			this.listView1.CheckBoxes = true;
			this.listView1.Columns.AddRange(new ColumnHeader[] { this.columnHeader1, this.columnHeader2 });
			this.listView1.Dock = DockStyle.Fill;
			this.listView1.Location = new System.Drawing.Point(153, 3);
			this.listView1.Name = "listView1";
			this.listView1.Size = new System.Drawing.Size(394, 497);
			this.listView1.TabIndex = 0;
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.View = View.Details;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Layer Name";
			this.columnHeader1.Width = 300;
			// 
			// columnHeader2
			// 
			this.columnHeader2.Text = "Feature Count";
			this.columnHeader2.Width = 265;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 3;
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 150F));
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 400F));
			this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 252F));
			this.tableLayoutPanel1.Controls.Add(this.listView1, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
			this.tableLayoutPanel1.Dock = DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 1;
			this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(996, 503);
			this.tableLayoutPanel1.TabIndex = 1;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.buttonDeselectAll);
			this.panel1.Controls.Add(this.buttonSelectAll);
			this.panel1.Controls.Add(this.buttonDecline);
			this.panel1.Controls.Add(this.buttonAccept);
			this.panel1.Dock = DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(3, 3);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(144, 497);
			this.panel1.TabIndex = 1;
			// 
			// buttonDeselectAll
			// 
			this.buttonDeselectAll.Location = new System.Drawing.Point(4, 38);
			this.buttonDeselectAll.Name = "buttonDeselectAll";
			this.buttonDeselectAll.Size = new System.Drawing.Size(137, 23);
			this.buttonDeselectAll.TabIndex = 3;
			this.buttonDeselectAll.Text = "Unselect All";
			this.buttonDeselectAll.UseVisualStyleBackColor = true;
			this.buttonDeselectAll.Click += new EventHandler(this.buttonDeselectAll_Click);
			// 
			// buttonSelectAll
			// 
			this.buttonSelectAll.Location = new System.Drawing.Point(4, 9);
			this.buttonSelectAll.Name = "buttonSelectAll";
			this.buttonSelectAll.Size = new System.Drawing.Size(137, 23);
			this.buttonSelectAll.TabIndex = 2;
			this.buttonSelectAll.Text = "Select All";
			this.buttonSelectAll.UseVisualStyleBackColor = true;
			this.buttonSelectAll.Click += new EventHandler(this.buttonSelectAll_Click);
			// 
			// NewSplitLayerForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(996, 503);
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "NewSplitLayerForm";
			this.Text = "Layer Changes";
			this.tableLayoutPanel1.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
