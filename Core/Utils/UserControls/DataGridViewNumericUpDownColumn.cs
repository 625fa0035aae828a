using System;
using System.Windows.Forms;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// A grid column whose cells are edited with a spinner limited to Minimum..Maximum.
    /// </summary>
    public class DataGridViewNumericUpDownColumn : DataGridViewColumn
    {
        public DataGridViewNumericUpDownColumn()
            : base(new DataGridViewNumericUpDownCell())
        {
            Maximum = 100;
        }

        public decimal Minimum { get; set; }

        public decimal Maximum { get; set; }

        public override object Clone()
        {
            var column = (DataGridViewNumericUpDownColumn)base.Clone();
            column.Minimum = Minimum;
            column.Maximum = Maximum;
            return column;
        }
    }

    /// <summary>
    /// Shows its value as text and is edited with a NumericUpDownEditingControl; the limits come
    /// from the owning column.
    /// </summary>
    public class DataGridViewNumericUpDownCell : DataGridViewTextBoxCell
    {
        public override Type EditType
        {
            get { return typeof(NumericUpDownEditingControl); }
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Not the text box cell's: Mono's puts a text box of its own in the place of this
            // cell's editing control, which the grid has already made and shown.
            var control = (NumericUpDownEditingControl)DataGridView.EditingControl;
            var column = OwningColumn as DataGridViewNumericUpDownColumn;
            if (column != null)
            {
                control.Minimum = column.Minimum;
                control.Maximum = column.Maximum;
            }
            decimal value;
            if (Value != null && decimal.TryParse(Convert.ToString(Value), out value))
            {
                control.Value = System.Math.Max(control.Minimum, System.Math.Min(control.Maximum, value));
            }
        }
    }

    /// <summary>
    /// The spinner that edits a DataGridViewNumericUpDownCell; every change marks the cell dirty.
    /// </summary>
    public class NumericUpDownEditingControl : NumericUpDown, IDataGridViewEditingControl
    {
        public DataGridView EditingControlDataGridView { get; set; }
        public int EditingControlRowIndex { get; set; }
        public bool EditingControlValueChanged { get; set; }

        public object EditingControlFormattedValue
        {
            get { return Value.ToString(); }
            set { Value = decimal.Parse(Convert.ToString(value)); }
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
            Font = dataGridViewCellStyle.Font;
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
