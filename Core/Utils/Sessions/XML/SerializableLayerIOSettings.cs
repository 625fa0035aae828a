/*
 * Holds layer import settings in a form XmlSerializer can write. The Type list and the option
 * dictionary are marked XmlIgnore and exposed instead through surrogate properties of string
 * pairs. These are built anew on each get and converted back on set, and Clone goes through the
 * copy constructor.
 */
namespace Core.Utils.Sessions.XML
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;
    using Core.Layers.Interfaces;

    public class SerializableLayerIOSettings : ILayerIOSettings, ICloneable
    {
        /// <summary>
        /// Both type arguments must be classes, here strings, so a missing key or value stays null.
        /// </summary>
        public class SerializablePair<TKey, TValue>
            where TKey : class
            where TValue : class
        {
            public TKey Key { get; set; }
            public TValue Value { get; set; }

            public SerializablePair()
            {
            }

            public SerializablePair(KeyValuePair<TKey, TValue> pair)
            {
                this.Key = pair.Key;
                this.Value = pair.Value;
            }

            public SerializablePair(TKey key, TValue value)
            {
                this.Key = key;
                this.Value = value;
            }
        }

        public class SerializableList<T>
        {
            public List<T> Items { get; set; }

            public SerializableList()
            {
                this.Items = new List<T>();
            }
        }

        [XmlIgnore]
        public List<KeyValuePair<string, Type>> AtrributeDefinitions { get; set; }

        public SerializableList<SerializablePair<string, string>> SerializableAtrributeDefinitions
        {
            get
            {
                var returnValue = new SerializableList<SerializablePair<string, string>>();
                // Entries whose Type is null are dropped; the rest store the assembly-qualified
                // name, which Type.GetType can resolve back.
                returnValue.Items.AddRange(
                    this.AtrributeDefinitions.Where(x => x.Value != null).Select(x => new SerializablePair<string, string>(x.Key, x.Value.AssemblyQualifiedName)));
                return returnValue;
            }
            set
            {
                // Type.GetType yields null for a name it cannot resolve, and ToDictionary throws
                // on a repeated key.
                this.AtrributeDefinitions =
                    value.Items.ToDictionary(x => x.Key, x => Type.GetType(x.Value)).ToList();
            }
        }

        public EPSG InputFormat { get; set; }

        [XmlIgnore]
        public IDictionary<string, string> Options { get; set; }

        public EPSG OutputFormat { get; set; }

        public SerializableList<SerializablePair<string, string>> SerializedOptions
        {
            get
            {
                var returnValue = new SerializableList<SerializablePair<string, string>>();
                returnValue.Items.AddRange(
                    this.Options.Select(x => new SerializablePair<string, string>(x)));
                return returnValue;
            }
            set
            {
                // A repeated key in the pairs throws ArgumentException.
                this.Options = value.Items.ToDictionary(x => x.Key, x => x.Value);
            }
        }

        /// <summary>
        /// Starts with empty collections so the surrogate getters can enumerate them.
        /// </summary>
        public SerializableLayerIOSettings()
        {
            this.AtrributeDefinitions = new List<KeyValuePair<string, Type>>();
            this.Options = new Dictionary<string, string>();
        }

        public SerializableLayerIOSettings(ILayerIOSettings settings)
        {
            // The attribute list is shared with the source object, while Options gets a fresh
            // dictionary, so a clone sees later changes to the source's attribute list but not to
            // its options.
            this.AtrributeDefinitions = settings.AtrributeDefinitions;
            this.InputFormat = settings.InputFormat;
            this.Options = new Dictionary<string, string>(settings.Options);
            this.OutputFormat = settings.OutputFormat;
        }

        public object Clone()
        {
            return new SerializableLayerIOSettings(this);
        }
    }
}
