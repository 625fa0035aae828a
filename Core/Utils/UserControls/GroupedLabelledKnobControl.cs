using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// A group of labelled knobs laid out in rows; Values holds each knob's value by its label and
    /// ValueChanged names the knob that changed.
    /// </summary>
    public class GroupedLabelledKnobControl : UserControl
    {
        private const int KnobWidth = 100;
        private const int KnobHeight = 105;

        private readonly Dictionary<string, LabelledKnobControl> _knobs = new Dictionary<string, LabelledKnobControl>();

        public GroupedLabelledKnobControl()
        {
            Values = new Dictionary<string, decimal>();
        }

        public event LabelledValueChangedDelegate ValueChanged;

        /// <summary>The value of each knob by its label.</summary>
        public Dictionary<string, decimal> Values { get; private set; }

        /// <summary>
        /// Makes one knob per setting, side by side in one row in the given order: the callers
        /// give each group one row's height (groups stacked 110 apart, the inmeter's check box at
        /// 115 below its five knobs), so <paramref name="columns"/> (3 for every caller) does not
        /// wrap the row.
        /// </summary>
        public void Init(List<LabelledKnobControlSettings> settings, int columns)
        {
            Controls.Clear();
            _knobs.Clear();
            Values.Clear();
            for (int i = 0; i < settings.Count; i++)
            {
                LabelledKnobControlSettings setting = settings[i];
                var knob = new LabelledKnobControl
                {
                    Label = setting.Label,
                    Minimum = setting.MinValue,
                    Maximum = setting.MaxValue,
                    MouseResolution = setting.MouseResolution,
                    TickSize = setting.TickSize,
                    Value = setting.InitialValue,
                    Location = new Point(i * KnobWidth, 0),
                    Size = new Size(KnobWidth, KnobHeight)
                };
                _knobs[setting.Label] = knob;
                Values[setting.Label] = knob.Value;
                knob.ValueChanged += sender => OnKnobChanged(setting.Label);
                Controls.Add(knob);
            }
            Size = new Size(settings.Count * KnobWidth, KnobHeight);
        }

        /// <summary>
        /// Sets the knob with the given label; an unknown label is ignored.
        /// </summary>
        public void SetValue(string label, decimal value)
        {
            LabelledKnobControl knob;
            if (_knobs.TryGetValue(label, out knob))
            {
                knob.Value = value;
                Values[label] = knob.Value;
            }
        }

        private void OnKnobChanged(string label)
        {
            Values[label] = _knobs[label].Value;
            if (ValueChanged != null)
                ValueChanged(this, label);
        }
    }
}
