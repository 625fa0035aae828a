using System;

namespace Core.Layers.Utils.Fdo
{
    /// <summary>
    /// The name under which a configuration property is shown.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class UINameAttribute : Attribute
    {
        public string Name { get; private set; }

        public UINameAttribute(string name)
        {
            Name = name;
        }
    }

    /// <summary>
    /// The help text shown for a configuration property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class UIDescriptionAttribute : Attribute
    {
        public string Description { get; private set; }

        public UIDescriptionAttribute(string description)
        {
            Description = description;
        }
    }

    /// <summary>
    /// The key of a configuration property and the names its values are shown under.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class UIPropertyAliasAttribute : Attribute
    {
        public string Key { get; private set; }

        public string[] Aliases { get; private set; }

        public UIPropertyAliasAttribute(string key, params string[] aliases)
        {
            Key = key;
            Aliases = aliases;
        }
    }

    /// <summary>
    /// The property through which the shown value is set.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class UISetterAttribute : Attribute
    {
        public string PropertyName { get; private set; }

        public UISetterAttribute(string propertyName)
        {
            PropertyName = propertyName;
        }
    }
}
