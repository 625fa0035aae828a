/*
 * Builds a combo box's item list from an attribute's '|'-separated enum values, where each value
 * may carry a bracketed condition over other attributes. The values are parsed once in the
 * constructor. After that, each ValueChanged event of another attribute re-evaluates every
 * condition and adds or removes display names in the bound list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using Core.Utils.Types;

namespace Core.Utils.UserControls
{
    public class ConfigurableGUIControlComboBoxDataSourceItem
    {
        public string DisplayName { get; set; }
        internal ConfigurableGUIControlComboBoxDataSourceConditionExpression Condition { get; set; }
        public override string ToString()
        {
            return DisplayName;
        }
    }

    internal class ConfigurableGUIControlComboBoxDataSource : BindingList<string>
    {
        /// <summary>
        /// All parsed items in their declared order, filled once in the constructor.
        /// </summary>
        private readonly List<ConfigurableGUIControlComboBoxDataSourceItem> _items =
            new List<ConfigurableGUIControlComboBoxDataSourceItem>();

        /// <summary>
        /// Items currently shown, kept in step with the base list so the same index names the same
        /// entry in both.
        /// </summary>
        private readonly List<ConfigurableGUIControlComboBoxDataSourceItem> _activeItems =
            new List<ConfigurableGUIControlComboBoxDataSourceItem>();

        private IEnumerable<AttributeDescription> _otherAttributes;
        private AttributeDescription _attributeDescription;

        public ConfigurableGUIControlComboBoxDataSource(AttributeDescription attributeDescription,
                                                        IEnumerable<AttributeDescription> otherAttributes)
        {
            _attributeDescription = attributeDescription;
            _otherAttributes = otherAttributes;
            // A null EnumValues yields no items, so the list stays empty.
            _items.AddRange(ParseItems(attributeDescription.EnumValues != null
                                           ? attributeDescription.EnumValues.Split('|')
                                           : new string[0]));
            UpdateDataSource();
            foreach (var otherAttribute in otherAttributes)
            {
                otherAttribute.ValueChanged += otherAttribute_ValueChanged;
            }
        }

        /// <summary>
        /// Any change to any of the other attributes triggers a full re-evaluation.
        /// </summary>
        void otherAttribute_ValueChanged(object sender, string oldValue, string newValue)
        {
            UpdateDataSource();
        }

        private void UpdateDataSource()
        {
            // ToDictionary throws ArgumentException if two other attributes share a display name.
            var values = _otherAttributes.ToDictionary(x => x.DisplayName, x => x.TypedValue);

            // An item that becomes visible again is appended at the end, so after toggling, the
            // shown order can differ from the declared order.
            foreach (var item in _items)
            {
                var index = _activeItems.IndexOf(item);
                if (index >= 0)
                {
                    if (item.Condition != null && !item.Condition.Evaluate(values))
                    {
                        _activeItems.RemoveAt(index);
                        // Removing at the same index from both lists keeps them aligned.
                        RemoveAt(index);
                    }
                }
                else if (item.Condition == null || item.Condition.Evaluate(values))
                {
                    _activeItems.Add(item);
                    Add(item.DisplayName);
                }
            }
        }

        /// <summary>
        /// 'A[x]' gives 'A' and 'x', and 'A[x][y]' gives 'A[x]' and 'y'; text after the closing
        /// bracket is dropped because the match is unanchored.
        /// </summary>
        private static readonly Regex DependentItemPattern = new Regex(@"(.*)\[(.*?)\]");

        private IEnumerable<ConfigurableGUIControlComboBoxDataSourceItem> ParseItems(string[] rawItems)
        {
            foreach (string item in rawItems)
            {
                var match = DependentItemPattern.Match(item);
                if (match.Success)
                {
                    yield return new ConfigurableGUIControlComboBoxDataSourceItem()
                    {
                        DisplayName = match.Groups[1].Value,
                        Condition = ParseCondition(match.Groups[2].Value)
                    };
                }
                else
                {
                    yield return new ConfigurableGUIControlComboBoxDataSourceItem()
                    {
                        DisplayName = item,
                        Condition = null
                    };
                }
            }
        }

        private ConfigurableGUIControlComboBoxDataSourceConditionExpression ParseCondition(string expression)
        {
            return new ConfigurableGUIControlComboBoxDataSourceConditionExpression(expression);
        }
    }
}
