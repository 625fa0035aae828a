namespace Core.Utils.UserControls
{
    /// <summary>
    /// The name, range, step and start value of one knob of a GroupedLabelledKnobControl.
    /// </summary>
    public class LabelledKnobControlSettings
    {
        public string Label { get; set; }
        public decimal InitialValue { get; set; }
        public decimal MinValue { get; set; }
        public decimal MaxValue { get; set; }
        public decimal MouseResolution { get; set; }
        public decimal TickSize { get; set; }
    }
}
