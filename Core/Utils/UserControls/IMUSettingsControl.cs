/*
 * Shows six labelled knobs in a two-row grid and exposes each knob's value as a decimal property.
 * A change on any knob is funnelled into a single SettingsChanged event raised with this control
 * as sender. A click on the Save button is forwarded as SaveClick.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace Core.Utils.UserControls
{
    public class IMUSettingsControl : UserControl
    {
        public IMUSettingsControl()
        {
            // This creates the knobs and wires their ValueChanged handlers, so the properties
            // below only work once it has run.
            InitializeComponent();
        }

        public event EventHandler SaveClick;
        public event EventHandler SettingsChanged;

        public decimal Yaw
        {
            get { return yawControl.Value; }
            set
            {
                // The knob is written only when the value differs; the other five setters repeat
                // the same guard.
                if (yawControl.Value != value)
                    yawControl.Value = value;
            }
        }

        public decimal Roll
        {
            get { return rollControl.Value; }
            set
            {
                if (rollControl.Value != value)
                    rollControl.Value = value;
            }
        }

        public decimal Pitch
        {
            get { return pitchControl.Value; }
            set
            {
                if (pitchControl.Value != value)
                    pitchControl.Value = value;
            }
        }

        public decimal Tx
        {
            get { return txControl.Value; }
            set
            {
                if (txControl.Value != value)
                    txControl.Value = value;
            }
        }

        public decimal Ty
        {
            get { return tyControl.Value; }
            set
            {
                if (tyControl.Value != value)
                    tyControl.Value = value;
            }
        }

        public decimal Tz
        {
            get { return tzControl.Value; }
            set
            {
                if (tzControl.Value != value)
                    tzControl.Value = value;
            }
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            // The null check covers the case of no subscribers. The button is passed on as sender,
            // not this control.
            if (SaveClick != null)
                SaveClick(sender, e);
        }

        /// <summary>
        /// The knob passed as sender is ignored, so subscribers cannot tell which setting moved and
        /// must read all six properties.
        /// </summary>
        private void OnControlValueChanged(object sender)
        {
            if (SettingsChanged != null)
                SettingsChanged(this, EventArgs.Empty);
        }

        #region Component Designer generated code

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

        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tzControl = new Core.Utils.UserControls.LabelledKnobControl();
            this.tyControl = new Core.Utils.UserControls.LabelledKnobControl();
            this.txControl = new Core.Utils.UserControls.LabelledKnobControl();
            this.yawControl = new Core.Utils.UserControls.LabelledKnobControl();
            this.rollControl = new Core.Utils.UserControls.LabelledKnobControl();
            this.pitchControl = new Core.Utils.UserControls.LabelledKnobControl();
            this.saveButton = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.Controls.Add(this.tzControl, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.tyControl, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.txControl, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.yawControl, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.rollControl, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.pitchControl, 1, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(286, 232);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // tzControl
            // 
            this.tzControl.Label = "Tz";
            this.tzControl.Location = new System.Drawing.Point(193, 119);
            this.tzControl.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.tzControl.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            -2147483648});
            this.tzControl.MouseResolution = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.tzControl.Name = "tzControl";
            this.tzControl.Size = new System.Drawing.Size(72, 110);
            this.tzControl.TabIndex = 5;
            this.tzControl.Testje = 0;
            this.tzControl.TickSize = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.tzControl.Value = new decimal(new int[] {
            0,
            0,
            0,
            65536});
            this.tzControl.ValueChanged += new Core.Utils.UserControls.KnobControl.ValueChangedDelegate(this.OnControlValueChanged);
            // 
            // tyControl
            // 
            this.tyControl.Label = "Ty";
            this.tyControl.Location = new System.Drawing.Point(98, 119);
            this.tyControl.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.tyControl.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            -2147483648});
            this.tyControl.MouseResolution = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.tyControl.Name = "tyControl";
            this.tyControl.Size = new System.Drawing.Size(72, 110);
            this.tyControl.TabIndex = 4;
            this.tyControl.Testje = 0;
            this.tyControl.TickSize = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.tyControl.Value = new decimal(new int[] {
            0,
            0,
            0,
            65536});
            this.tyControl.ValueChanged += new Core.Utils.UserControls.KnobControl.ValueChangedDelegate(this.OnControlValueChanged);
            // 
            // txControl
            // 
            this.txControl.Label = "Tx";
            this.txControl.Location = new System.Drawing.Point(3, 119);
            this.txControl.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.txControl.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            -2147483648});
            this.txControl.MouseResolution = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.txControl.Name = "txControl";
            this.txControl.Size = new System.Drawing.Size(72, 110);
            this.txControl.TabIndex = 3;
            this.txControl.Testje = 0;
            this.txControl.TickSize = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.txControl.Value = new decimal(new int[] {
            0,
            0,
            0,
            65536});
            this.txControl.ValueChanged += new Core.Utils.UserControls.KnobControl.ValueChangedDelegate(this.OnControlValueChanged);
            // 
            // yawControl
            // 
            this.yawControl.Label = "yaw";
            this.yawControl.Location = new System.Drawing.Point(3, 3);
            this.yawControl.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.yawControl.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.yawControl.MouseResolution = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.yawControl.Name = "yawControl";
            this.yawControl.Size = new System.Drawing.Size(72, 110);
            this.yawControl.TabIndex = 0;
            this.yawControl.Testje = 0;
            this.yawControl.TickSize = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.yawControl.Value = new decimal(new int[] {
            0,
            0,
            0,
            65536});
            this.yawControl.ValueChanged += new Core.Utils.UserControls.KnobControl.ValueChangedDelegate(this.OnControlValueChanged);
            // 
            // rollControl
            // 
            this.rollControl.Label = "roll";
            this.rollControl.Location = new System.Drawing.Point(193, 3);
            this.rollControl.Maximum = new decimal(new int[] {
            180,
            0,
            0,
            0});
            this.rollControl.Minimum = new decimal(new int[] {
            180,
            0,
            0,
            -2147483648});
            this.rollControl.MouseResolution = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.rollControl.Name = "rollControl";
            this.rollControl.Size = new System.Drawing.Size(72, 110);
            this.rollControl.TabIndex = 2;
            this.rollControl.Testje = 0;
            this.rollControl.TickSize = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.rollControl.Value = new decimal(new int[] {
            0,
            0,
            0,
            65536});
            this.rollControl.ValueChanged += new Core.Utils.UserControls.KnobControl.ValueChangedDelegate(this.OnControlValueChanged);
            // 
            // pitchControl
            // 
            this.pitchControl.Label = "pitch";
            this.pitchControl.Location = new System.Drawing.Point(98, 3);
            this.pitchControl.Maximum = new decimal(new int[] {
            90,
            0,
            0,
            0});
            this.pitchControl.Minimum = new decimal(new int[] {
            90,
            0,
            0,
            -2147483648});
            this.pitchControl.MouseResolution = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this.pitchControl.Name = "pitchControl";
            this.pitchControl.Size = new System.Drawing.Size(72, 110);
            this.pitchControl.TabIndex = 1;
            this.pitchControl.Testje = 0;
            this.pitchControl.TickSize = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.pitchControl.Value = new decimal(new int[] {
            0,
            0,
            0,
            65536});
            this.pitchControl.ValueChanged += new Core.Utils.UserControls.KnobControl.ValueChangedDelegate(this.OnControlValueChanged);
            // 
            // saveButton
            // 
            this.saveButton.Location = new System.Drawing.Point(6, 241);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(96, 35);
            this.saveButton.TabIndex = 4;
            this.saveButton.Text = "Save";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // IMUSettingsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "IMUSettingsControl";
            this.Size = new System.Drawing.Size(296, 283);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private IContainer components;

        /// <summary>
        /// Yaw, pitch and roll sit in the top row of the grid and Tx, Ty and Tz in the bottom row.
        /// Every knob reports its changes to OnControlValueChanged.
        /// </summary>
        private LabelledKnobControl yawControl;
        private LabelledKnobControl pitchControl;
        private LabelledKnobControl rollControl;
        private TableLayoutPanel tableLayoutPanel1;
        private LabelledKnobControl tzControl;
        private LabelledKnobControl tyControl;
        private LabelledKnobControl txControl;
        private Button saveButton;
    }
}
