/*
 * Read-only payload carrying the measurement mode that was switched to.
 */
namespace ObneNex.Interfaces
{
	public interface IMeasurementModeChangedEventArgs
	{
		MeasurementMode Mode { get; }
	}
}
