/*
 * Builds Windows Forms menu items that let a user change a layer's configuration from a context
 * menu. Each public instance property declared on the configuration's runtime type becomes a
 * top-level item. Its caption is the property's DisplayAttribute name, or the property name if
 * there is none. The item gets one checkable sub-item per enum value, and it is yielded only if it
 * got sub-items. Clicking a sub-item writes its enum value back to the configuration through
 * reflection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Core.Layers.Interfaces;

namespace Core.Visualizers.LayerManager
{
    internal class ConfigurableLayerContextMenuBuilder
    {
        internal IEnumerable<ToolStripItem> BuildContextMenusForConfigurableLayer(IConfigurableLayer configurableLayer)
        {
            if (configurableLayer.Configuration is ILayerConfiguration)
            {
                var type = ((ILayerConfiguration) configurableLayer.Configuration).GetType();
                // DeclaredOnly skips inherited properties, so only those declared on the concrete
                // configuration type become menus.
                var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                foreach (var property in properties)
                {
                    var displayAttribute = property.GetCustomAttributes(typeof (DisplayAttribute), false).FirstOrDefault() as DisplayAttribute;
                    var propertyName = displayAttribute != null ? displayAttribute.Name : property.Name;
                    var item = new LayerManagerControl.LayerToolStripMenuItem(propertyName, configurableLayer);
                    
                    AddSubItems(property, item, configurableLayer.Configuration);

                    // Only enum properties get sub-items, so other properties are dropped here;
                    // being an iterator, this builds items only as the caller enumerates.
                    if (item.DropDownItems.Count > 0)
                    {
                        yield return item;
                    }
                }
            }
        }

        private void AddSubItems(PropertyInfo property, LayerManagerControl.LayerToolStripMenuItem item, ILayerConfiguration configuration)
        {
            var propertyValue = property.GetValue(configuration, null);
            if (property.PropertyType.IsEnum)
            {
                AddEnumItems(property, item, propertyValue, configuration);
            }
        }

        private void AddEnumItems(PropertyInfo property, LayerManagerControl.LayerToolStripMenuItem item, object currentValue, ILayerConfiguration configuration)
        {
            foreach (var enumerationOption in Enum.GetNames(property.PropertyType))
            {
                // Looking up the enum field by name is what lets a per-value DisplayAttribute be
                // read.
                var member = property.PropertyType.GetMember(enumerationOption)[0];

                var displayAttribute = member.GetCustomAttributes(typeof(DisplayAttribute), false).FirstOrDefault() as DisplayAttribute;
                var enumOptionName = displayAttribute != null ? displayAttribute.Name : enumerationOption; 

                // The initial check compares names, e.g. a current value whose name is "Fill"
                // checks only the sub-item built from "Fill".
                var subItem =
                    new ToolStripMenuItem(enumOptionName)
                    {
                        CheckOnClick = true,
                        Tag = Enum.Parse(property.PropertyType, enumerationOption),
                        Checked = currentValue.ToString() == enumerationOption
                    };

                // This runs on every change of checked state, in either direction, and sets the
                // property to this sub-item's value.
                subItem.CheckedChanged += (s, a) =>
                {
                    // the item is pick use the enum value to set the configuration property
                    property.SetValue(configuration, subItem.Tag, null);
                };
                item.DropDownItems.Add(subItem);
            }
        }
    }
}
