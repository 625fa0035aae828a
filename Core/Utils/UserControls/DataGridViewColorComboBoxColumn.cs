/*
 * Each cell in the column holds a Color, paints it as a filled swatch with a black border, and
 * uses the colour's name as its formatted text. For editing, EditType makes the grid use a
 * ColorComboBoxEditingControl, and InitializeEditingControl selects the cell's colour in that
 * control's list. A pick marks the cell dirty, and the grid reads the chosen name back through
 * GetEditingControlFormattedValue, which ParseFormattedValue turns into a Color. Names link the
 * two classes: the list holds the names of non-system known colours, and an unknown name becomes
 * Color.Empty.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// A grid column of colours, shown as a swatch and picked from a list of named colours.
    /// </summary>
    public class DataGridViewColorComboBoxColumn : DataGridViewColumn
    {
        public DataGridViewColorComboBoxColumn()
            : base(new ColorSelectionCell())
        {
        }
    }

    /// <summary>
    /// Paints its colour as a swatch and is edited with a ColorComboBoxEditingControl.
    /// </summary>
    public class ColorSelectionCell : DataGridViewTextBoxCell
    {
        public override Type EditType
        {
            get { return typeof(ColorComboBoxEditingControl); }
        }

        /// <summary>
        /// The cell stores Color values, which GetFormattedValue, Paint and
        /// InitializeEditingControl test for before using them.
        /// </summary>
        public override Type ValueType
        {
            get { return typeof(Color); }
        }

        /// <summary>
        /// Reads the control through DataGridView.EditingControl, so it only works while this cell
        /// is being edited; a null or non-Color value leaves the list's selection as it stands.
        /// </summary>
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Not the text box cell's: Mono's puts a text box of its own in the place of this
            // cell's editing control, which the grid has already made and shown.
            if (Value is Color)
            {
                ((ColorComboBoxEditingControl)DataGridView.EditingControl).SelectedColor = (Color)Value;
            }
        }

        protected override object GetFormattedValue(object value, int rowIndex, ref DataGridViewCellStyle cellStyle, System.ComponentModel.TypeConverter valueTypeConverter, System.ComponentModel.TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context)
        {
            // Color.Red gives "Red"; null or any other value gives an empty string.
            return value is Color ? ((Color)value).Name : string.Empty;
        }

        public override object ParseFormattedValue(object formattedValue, DataGridViewCellStyle cellStyle, System.ComponentModel.TypeConverter formattedValueTypeConverter, System.ComponentModel.TypeConverter valueTypeConverter)
        {
            // Parses the name back: "Red" gives Color.Red, while an empty or unknown string gives
            // Color.Empty instead of an error.
            return ColorComboBoxEditingControl.FromName(Convert.ToString(formattedValue));
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // The base paints the background and border with empty text, so the name is not drawn
            // under the swatch.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, string.Empty, errorText, cellStyle, advancedBorderStyle, paintParts);
            if (value is Color)
            {
                // Insets the swatch by 3 pixels; for example, a 100x22 cell gives a 93x15
                // rectangle at (X+3, Y+3).
                var swatch = new Rectangle(cellBounds.X + 3, cellBounds.Y + 3, cellBounds.Width - 7, cellBounds.Height - 7);
                using (var brush = new SolidBrush((Color)value))
                {
                    graphics.FillRectangle(brush, swatch);
                }
                graphics.DrawRectangle(Pens.Black, swatch);
            }
        }
    }

    /// <summary>
    /// A list of the known named colours that edits a ColorSelectionCell; a pick marks the cell
    /// dirty.
    /// </summary>
    public class ColorComboBoxEditingControl : ComboBox, IDataGridViewEditingControl
    {
        public ColorComboBoxEditingControl()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            // Stores names, not Color values, so Red is listed but a system colour such as Control
            // is not.
            Items.AddRange(Enum.GetValues(typeof(KnownColor)).Cast<KnownColor>()
                .Select(Color.FromKnownColor).Where(c => !c.IsSystemColor).Select(c => (object)c.Name).ToArray());
        }

        /// <summary>
        /// The colour of a name in the list; a name that is not known gives Color.Empty.
        /// </summary>
        public static Color FromName(string name)
        {
            var color = Color.FromName(name);
            // Color.FromName returns a colour for any string, so IsKnownColor filters it: "Foo"
            // gives Color.Empty. A system colour name such as "Control" still passes, even though
            // it is not in the list.
            return color.IsKnownColor ? color : Color.Empty;
        }

        public Color SelectedColor
        {
            get { return FromName(Convert.ToString(SelectedItem)); }
            // A colour whose name is not in the list, such as Color.Empty or a system colour,
            // clears the selection.
            set { SelectedItem = Items.Contains(value.Name) ? value.Name : null; }
        }

        public DataGridView EditingControlDataGridView { get; set; }
        public int EditingControlRowIndex { get; set; }
        public bool EditingControlValueChanged { get; set; }

        public object EditingControlFormattedValue
        {
            // With nothing selected this gives an empty string, which the cell parses to
            // Color.Empty.
            get { return Convert.ToString(SelectedItem); }
            set { SelectedItem = value; }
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
            // Returns true for every key, so the combo box keeps arrow keys for itself and the
            // grid does not move to another cell.
            return true;
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            EditingControlValueChanged = true;
            // Until the grid sets EditingControlDataGridView, only the flag is set; after that,
            // the cell is also marked dirty so the grid will commit the pick.
            if (EditingControlDataGridView != null)
                EditingControlDataGridView.NotifyCurrentCellDirty(true);
        }
    }
}
