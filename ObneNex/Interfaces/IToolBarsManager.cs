/*
 * Settable slots for the application's toolbars: annotations, player control, surface module,
 * modules and edit tools.
 */
using System.Windows.Forms;

namespace ObneNex.Interfaces
{
	public interface IToolBarsManager
	{
		ToolStrip AnnotationsToolBar { get; set; }
		ToolStrip PlayerControlToolBar { get; set; }
		ToolStrip SurfaceModuleToolBar { get; set; }
		ToolStrip ModulesToolBar { get; set; }
		ToolStrip EditToolsToolBar { get; set; }
	}
}
