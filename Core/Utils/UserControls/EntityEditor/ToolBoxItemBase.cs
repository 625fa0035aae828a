/*
 * Toolbox items that each build a new attribute description of type T, stamped with the item's
 * name as display name and its attribute type; the snapshot variant fixes T to snapshot
 * descriptions and takes a bitmap icon.
 */
using System.Drawing;
using Core.Utils.Types;

namespace Core.Utils.UserControls.EntityEditor
{
    internal class ToolBoxItemBase<T> : IToolBoxItem
        where T : AttributeDescription, new()
    {
        public string Name { get; set; }
        public AttributeType AttributeType { get; set; }
        public Image Icon { get; set; }

        public ToolBoxItemBase(string name, AttributeType type)
        {
            Name = name;
            AttributeType = type;
        }
        /// <summary>
        /// Icon stays null when the two-argument constructor is used.
        /// </summary>
        public ToolBoxItemBase(string name, AttributeType type, Image icon)
            : this(name, type)
        {
            Icon = icon;
        }

        public AttributeDescription GetAttribute()
        {
            // Each call creates a new instance, so changing one returned description never affects
            // later ones.
            var res = new T { DisplayName = Name, Type = AttributeType };
            return res;
        }
    }

    internal class SnapshotToolBoxItem : ToolBoxItemBase<SnapshotAttributeDescription>
    {
        public SnapshotToolBoxItem(string name, AttributeType attributeType, Bitmap icon)
            : base(name, attributeType, icon)
        {
        }
    }
}
