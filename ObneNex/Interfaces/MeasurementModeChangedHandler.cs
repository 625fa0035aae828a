/*
 * Handler signature for measurement mode changes, matching IMap.MeasurementModeChanged.
 */
namespace ObneNex.Interfaces
{
	public delegate void MeasurementModeChangedHandler(object sender, IMeasurementModeChangedEventArgs args);
}
