using System;
using Core.Layers.Interfaces;

namespace ObneNex.Interfaces
{
    /// <summary>
    /// Drives measurements and stores the results in MeasurementLayer.
    /// </summary>
    public interface IMeasurementManager
    {
        event EventHandler<MeasurementCompletedEventArgs> MeasurementCompleted;
		
		/// <summary>
		/// The current measurement mode
		/// </summary>
        MeasurementMode MeasurementMode { get; set; }

		/// <summary>
		/// The layer where measurements are stored
		/// </summary>
        IEditLayer MeasurementLayer { get; }

        /// <summary>
        /// Call before measuring so MeasurementLayer is ready.
        /// </summary>
        void Initialize();
    }
}
