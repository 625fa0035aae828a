using System.Collections.Generic;
using Telviren.SDK.Interfaces.Enumerations;

namespace Telviren.SDK.Interfaces.Messages.Sensors
{
    /// <summary>
    /// One sensor reading of a message: a scalar or a vector of values.
    /// </summary>
    public interface ISensor
    {
        /// <summary>
        /// The sensor's name; null when the recording did not name it.
        /// </summary>
        string Name { get; set; }

        Units Units { get; }

        /// <summary>
        /// The values of the reading, one per component.
        /// </summary>
        IList<double> DoubleValue { get; }

        /// <summary>
        /// The shape of the reading; empty or { 1 } for a scalar, { n } for an n-vector.
        /// </summary>
        IList<int> Dimension { get; }
    }
}
