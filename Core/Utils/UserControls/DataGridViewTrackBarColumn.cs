using System;
using System.Windows.Forms;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// A grid column of whole numbers from 0 to 100 that are edited with a slider.
    /// </summary>
    public class DataGridViewTrackBarColumn : DataGridViewColumn
    {
        public DataGridViewTrackBarColumn()
            : base(new TrackBarCell())
        {
        }
    }

    /// <summary>
    /// Shows its value as text and is edited with a TrackBarEditingControl.
    /// </summary>
    public class TrackBarCell : DataGridViewTextBoxCell
    {
        public override Type EditType
        {
            get { return typeof(TrackBarEditingControl); }
        }

        public override Type ValueType
        {
            get { return typeof(int); }
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Not the text box cell's: Mono's puts a text box of its own in the place of this
            // cell's editing control, which the grid has already made and shown.
            var control = (TrackBarEditingControl)DataGridView.EditingControl;
            int value;
            if (Value != null && int.TryParse(Convert.ToString(Value), out value))
            {
                control.Value = System.Math.Max(control.Minimum, System.Math.Min(control.Maximum, value));
            }
        }
    }

    /// <summary>
    /// The slider that edits a TrackBarCell, from 0 to 100; every move marks the cell dirty.
    /// </summary>
    public class TrackBarEditingControl : TrackBar, IDataGridViewEditingControl
    {
        public TrackBarEditingControl()
        {
            Minimum = 0;
            Maximum = 100;
            TickFrequency = 10;
            AutoSize = false;
        }

        public DataGridView EditingControlDataGridView { get; set; }
        public int EditingControlRowIndex { get; set; }
        public bool EditingControlValueChanged { get; set; }

        public object EditingControlFormattedValue
        {
            get { return Value.ToString(); }
            set { Value = int.Parse(Convert.ToString(value)); }
        }

        public Cursor EditingPanelCursor
        {
            get { return Cursors.Default; }
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
        {
        }

        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            return true;
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
        }

        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);
            EditingControlValueChanged = true;
            if (EditingControlDataGridView != null)
                EditingControlDataGridView.NotifyCurrentCellDirty(true);
        }
    }
}
