/*
 * Main form contract that raises requests to enable or disable the color map window.
 */
namespace ObneNex.Interfaces
{
    public interface IBaseApplicationForm
    {
		event SetColorMapWindowDelegate SetColorMapWindowEvent;    
	}
}
