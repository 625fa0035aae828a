/*
 * Gives access to the meter-based options object.
 */
namespace ObneNex.Interfaces
{
	public interface IInMeterOptionsProvider
	{
		IInMeterOptions InMeterOptions { get; }
	}
}
