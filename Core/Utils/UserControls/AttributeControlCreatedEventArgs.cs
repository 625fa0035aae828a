/*
 * Event data that carries the controls created for one attribute description (an editing control,
 * a label and a check box) together with that description. Handlers may replace the controls, but
 * the description is fixed when the object is built.
 */
using System;
using System.Windows.Forms;
using Core.Utils.Types;

namespace Core.Utils.UserControls
{
    public class AttributeControlCreatedEventArgs : EventArgs
    {
        private Control c;
        private Label l;

        public Control Control { get; set; }
        public Control Label { get; set; }
        public Control CheckBox { get; set; }
        /// <summary>
        /// Settable only by the constructor, unlike the three control properties.
        /// </summary>
        public AttributeDescription Attribute { get; private set; }

        public AttributeControlCreatedEventArgs(Control control, Control label, CheckBox checkbox, AttributeDescription ad)
        {
            Control = control;
            Label = label;
            CheckBox = checkbox;
            Attribute = ad;
        }
        
    }
}
