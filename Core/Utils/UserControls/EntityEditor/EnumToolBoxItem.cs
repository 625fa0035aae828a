/*
 * Supplies an "Enum" tool-box entry whose GetAttribute call builds a new enum attribute
 * description each time. That description keeps its allowed values in an editable list and
 * rewrites the EnumValues string whenever the list changes, so callers edit Items and read
 * EnumValues.
 */
using System.ComponentModel;
using System.Drawing;
using Core.Utils.Types;

namespace Core.Utils.UserControls.EntityEditor
{
    internal class EnumToolBoxItem : IToolBoxItem
    {

        #region Properties

        public string Name { get { return "Enum"; } }

        public Image Icon { get { return Properties.Resources.list; } }

        #endregion

        #region Public Functions

        public AttributeDescription GetAttribute()
        {
            return new EnumToolBoxItemAttributeDescription(Name);
        }
        #endregion

        private class EnumToolBoxItemAttributeDescription : AttributeDescription
        {
            private BindingList<string> _items = new BindingList<string>();

            [Browsable(false)]
            public override string EnumValues { get; set; }
            public BindingList<string> Items { get { return _items; } set { _items = value; } }

            public EnumToolBoxItemAttributeDescription(string name)
            {
                Type = AttributeType.Enum;
                DisplayName = name;
                // Until the list first changes, this class leaves EnumValues at its default.
                _items.ListChanged += _items_ListChanged;
            }

            private void _items_ListChanged(object sender, ListChangedEventArgs e)
            {
                // Items A, B, C give "A|B|C"; emptying the list gives an empty string.
                EnumValues = string.Join("|", _items);
            }
        }
    }
}
