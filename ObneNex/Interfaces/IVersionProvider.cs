/*
 * Supplies a version string.
 */
namespace ObneNex.Interfaces
{
	public interface IVersionProvider
	{
		string Version { get; }
	}
}
