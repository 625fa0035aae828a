/*
 * A drawing tool that also reports which measurement mode it draws in.
 */
using GeoAPI.Geometries;

namespace ObneNex.Interfaces
{
	public interface IMeasurementTool:IDrawTool
	{
		MeasurementMode MeasurementMode { get; }
	}
}
