/*
 * Options measured in meters, holding one settable grid size.
 */
namespace ObneNex.Interfaces
{
	public interface IInMeterOptions
	{
		double GridSize { get; set; }
	}
}
