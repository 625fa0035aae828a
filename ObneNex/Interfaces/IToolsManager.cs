/*
 * Holds all tools and those that process events, tracks the active tool with a change event, and
 * finds tools by name.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace ObneNex.Interfaces
{
	public interface IToolsManager
	{
		event EventHandler ActiveToolChanged;
		ReadOnlyCollection<ITool> AllTools { get; }
		ReadOnlyCollection<ITool> EventProcessingTools { get; }

		ITool ActiveTool { get; set; }

		void SetInteractionControl(Control interactionControl);
		void SetMapControl(IMap map);

		ITool FindTool(string toolName);

		void Deactivate();
		void Deactivate(ITool tool);
	}
}
