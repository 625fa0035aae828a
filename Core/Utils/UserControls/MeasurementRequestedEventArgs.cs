using System;
using Core.Utils.Types;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// Asks the host to measure a geometry of the given kind for an attribute, or, with Cancelled,
    /// to stop measuring.
    /// </summary>
    public class MeasurementRequestedEventArgs : EventArgs
    {
        public MeasurementRequestedEventArgs(AttributeType measurementType)
        {
            MeasurementType = measurementType;
        }

        /// <summary>The measurement attribute type the value is for.</summary>
        public AttributeType MeasurementType { get; private set; }

        /// <summary>True when the measurement is called off.</summary>
        public bool Cancelled { get; set; }
    }
}
