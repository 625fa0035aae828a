/*
 * Passed to a script factory's SetupGUI so it can add its controls, either as the main control or
 * under a named tab, and follow source layer changes.
 */
using System.Windows.Forms;
using Core.Layers.Interfaces;
using Core.Layers.Interfaces.IO;

namespace ObneNex.Interfaces
{
	public interface ILayerScriptConfigurationGUISetupContext
	{
        ILayerScriptSettings Settings { get; }
        IMediator Mediator { get; }
        event SourceLayerChanged SourceLayerChanged;
	    void AddMainControl(Control control);
		void AddTabbedControl(string tab, Control control);
	}
}
