using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace Core.Utils.Types
{
    /// <summary>
    /// Raised when the value of an attribute changes.
    /// </summary>
    public delegate void AttributeValueChangedDelegate(object sender, string oldValue, string newValue);

    /// <summary>
    /// Describes one attribute of an entity: its name, type, value as text and how the attribute
    /// form shows it. Serialized to XML with the entity descriptions.
    /// </summary>
    [Serializable]
    public class AttributeDescription
    {
        private string _value;

        /// <summary>
        /// Raised when Value is set to a different text.
        /// </summary>
        public event AttributeValueChangedDelegate ValueChanged;

        public AttributeDescription()
        {
        }

        /// <summary>
        /// Copies the description and value of another attribute; the copy has no subscribers.
        /// </summary>
        public AttributeDescription(AttributeDescription other)
        {
            DisplayName = other.DisplayName;
            Type = other.Type;
            _value = other.Value;
            DefaultValue = other.DefaultValue;
            ReadOnly = other.ReadOnly;
            Hidden = other.Hidden;
            AutoComplete = other.AutoComplete;
            AutoFill = other.AutoFill;
            EnumValues = other.EnumValues;
            SnapshotFileNameFormat = other.SnapshotFileNameFormat;
            SnapshotFileNameColumn = other.SnapshotFileNameColumn;
            SnapShotType = other.SnapShotType;
            Category = other.Category;
        }

        public string DisplayName { get; set; }

        public AttributeType Type { get; set; }

        /// <summary>
        /// The value as text; setting a different text marks the attribute dirty.
        /// </summary>
        public string Value
        {
            get { return _value; }
            set
            {
                if (value == _value)
                {
                    return;
                }
                var old = _value;
                _value = value;
                Dirty = true;
                if (ValueChanged != null)
                {
                    ValueChanged(this, old, value);
                }
            }
        }

        public string DefaultValue { get; set; }

        public bool ReadOnly { get; set; }

        public bool Hidden { get; set; }

        public bool AutoComplete { get; set; }

        /// <summary>
        /// The name of the method that fills the value, or null.
        /// </summary>
        public string AutoFill { get; set; }

        /// <summary>
        /// The choices of an enum attribute, separated by '|'.
        /// </summary>
        public virtual string EnumValues { get; set; }

        [Browsable(false)]
        public virtual string SnapshotFileNameFormat { get; set; }

        [Browsable(false)]
        public virtual SnapShotType SnapShotType { get; set; }

        /// <summary>
        /// The attribute whose value names a snapshot file.
        /// </summary>
        public string SnapshotFileNameColumn { get; set; }

        /// <summary>
        /// The tab of the attribute form the attribute is shown on; empty for the default tab.
        /// </summary>
        public string Category { get; set; }

        [Browsable(false)]
        [System.Xml.Serialization.XmlIgnore]
        public bool Dirty { get; set; }

        [Browsable(false)]
        [System.Xml.Serialization.XmlIgnore]
        public bool CancelUpdate { get; set; }

        /// <summary>
        /// Handler for the check box beside the attribute in the attribute form: an unchecked box
        /// cancels the update of this attribute.
        /// </summary>
        public void CancelUpdateEvent(object sender, EventArgs e)
        {
            var checkBox = sender as System.Windows.Forms.CheckBox;
            if (checkBox != null)
            {
                CancelUpdate = !checkBox.Checked;
            }
        }

        /// <summary>
        /// The value converted to the type the attribute has: long for Int, double for Float,
        /// DateTime for Date, bool for CheckBox, else the text. An empty or unreadable value gives
        /// null.
        /// </summary>
        /// <summary>
        /// Which .NET type holds the values of which attribute type.
        /// </summary>
        public IEnumerable<KeyValuePair<Type, AttributeType>> Mapping()
        {
            return new Dictionary<Type, AttributeType>
            {
                { typeof(string), AttributeType.String },
                { typeof(long), AttributeType.Int },
                { typeof(double), AttributeType.Float },
                { typeof(DateTime), AttributeType.Date },
                { typeof(bool), AttributeType.CheckBox }
            };
        }

        [Browsable(false)]
        [System.Xml.Serialization.XmlIgnore]
        public object TypedValue
        {
            get
            {
                if (string.IsNullOrEmpty(_value) && Type != AttributeType.String && Type != AttributeType.Text)
                {
                    return null;
                }
                switch (Type)
                {
                    case AttributeType.Int:
                        long l;
                        return long.TryParse(_value, NumberStyles.Integer, CultureInfo.InvariantCulture, out l) ? (object)l : null;
                    case AttributeType.Float:
                    case AttributeType.LengthMeasurement:
                    case AttributeType.AreaMeasurement:
                    case AttributeType.HeightMeasurement:
                        double d;
                        return double.TryParse(_value, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? (object)d : null;
                    case AttributeType.Date:
                        DateTime t;
                        return DateTime.TryParse(_value, out t) ? (object)t : null;
                    case AttributeType.CheckBox:
                        bool b;
                        return bool.TryParse(_value, out b) ? (object)b : null;
                    default:
                        return _value;
                }
            }
        }
    }
}
