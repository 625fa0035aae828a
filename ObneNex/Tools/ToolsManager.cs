#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using ObneNex.Interfaces;
using Core.Views.Interfaces;

#endregion

namespace ObneNex.Tools
{
	/// <summary>
	/// Keeps one active tool, falls back to the tool named "Select" when none is set, and forwards
	/// mouse input from the interaction control to the active tool and to tools that listen while
	/// inactive.
	/// </summary>
	internal class ToolsManager : IToolsManager
	{
		public event EventHandler ActiveToolChanged;

		private readonly object _toolsLock = new object();
		private readonly object _activeToolLock = new object();

		/// <summary>
		/// The collection of all the available operations.
		/// </summary>
		private List<ITool> _toolsList;

		/// <summary>
		/// The tools which have been injected before this manager is instantiated.
		/// </summary>
		private readonly Lazy<System.Collections.Generic.IEnumerable<ITool>> _injectedTools;

		private ITool _activeTool;

		/// <summary>
		/// As there might only be one tool before others are injected, needs to be updated before it will be returned to outside.
		/// </summary>
		private ITool DefaultTool
		{
			// Returns null while no tool named "Select" is among the injected tools, so callers
			// that fall back to it can receive null.
			get { return Tools.FirstOrDefault(x => x.Name == "Select"); }
		}

		public ReadOnlyCollection<ITool> AllTools { get { return Tools; } }

		private ReadOnlyCollection<ITool> Tools
		{
			get
			{
				lock (_toolsLock)
				{
					// The injected tools are resolved only on first access, not in the
					// constructor, so they can be bound after this manager is created.
					if(_toolsList == null)
						_toolsList = _injectedTools.Value.ToList();
					// Hands out a copy, so callers can enumerate it while the list is built or
					// read on other threads.
					return new List<ITool>(_toolsList).AsReadOnly();
				}
			}
		}

		/// <summary>
		/// A list of all tools which receive the events to process: The active tool and all tools which are active though not activated (e.g. selection tool).
		/// </summary>
		public ReadOnlyCollection<ITool> EventProcessingTools
		{
			get
			{
				lock (_activeToolLock)
					return Tools.Where(x => ActiveTool == x || x.ReceivesEventsWhenInactive).ToList().AsReadOnly();
			}
		}

		/// <summary>
		/// The active tool.
		/// </summary>
		public ITool ActiveTool
		{
			get
			{
				// The fallback is assigned directly, so OnActivate is not called and
				// ActiveToolChanged is not raised for it.
				if(_activeTool == null)
					_activeTool = DefaultTool;
				return _activeTool;
			}
			set
			{
				lock (_activeToolLock)
				{
					// Setting the tool that is already active does nothing, so tools are not
					// deactivated and reactivated again.
					if (value != _activeTool)
					{
						_activeTool = value;

						// deactivate all other tools
						foreach (var tool in Tools)
						{
							// Every other tool is deactivated, not only the previous one, so no
							// tool stays activated next to the new one.
							if (tool != value)
							{
								tool.OnDeactivate();
							}
						}

						// activate the new tool
						value.OnActivate();

						if (ActiveToolChanged != null)
							ActiveToolChanged(this, EventArgs.Empty);
					}
				}
			}
		}

		/// <summary>
		/// Use dependency injection to get the tools
		/// </summary>
		/// <param name="tools"></param>
		public ToolsManager(Lazy<IEnumerable<ITool>> tools)
		{
			_injectedTools = tools;
		}

		/// <summary>
		/// Register the forwarding of mouse events on the interaction control to the tools.
		/// </summary>
		/// <param name="interactionControl"></param>
		public void SetInteractionControl(Control interactionControl)
		{
			interactionControl.MouseDown += (s, a) =>
			{
				ForwardMouseEvent(s, a, tool => tool.OnInteractionControlMouseDown(s, a));
			};
			interactionControl.MouseUp += (s, a) =>
			{
				ForwardMouseEvent(s, a, tool => tool.OnInteractionControlMouseUp(s, a));
			};
			interactionControl.MouseMove += (s, a) =>
			{
				ForwardMouseEvent(s, a, tool => tool.OnInteractionControlMouseMove(s, a));
			};

			// Each tool gets the control as its yaw and pitch provider, which is null when the
			// control does not implement ICanProvideYawPitch.
			lock (_toolsLock)
			{
				foreach (var t in Tools)
					t.YawPitchProvider = interactionControl as ICanProvideYawPitch;
			}
		}

		private void ForwardMouseEvent(object sender, MouseEventArgs e, Action<ITool> handler)
		{
			// Works on a snapshot, so a handler that changes the active tool does not alter the
			// tools that receive this event.
			foreach (var t in EventProcessingTools.ToList())
			{
				handler(t);
			}
		}

		/// <summary>
		/// Returns the tool with the given name. Null if not found.
		/// </summary>
		public ITool FindTool(string toolName)
		{
			lock (_toolsLock)
				return Tools.FirstOrDefault(x => x.Name.Equals(toolName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>
		/// Deactivate all other tools by activating the default tool.
		/// </summary>
		public void Deactivate()
		{
			lock (_activeToolLock)
				ActiveTool = DefaultTool;
		}

		/// <summary>
		/// Deactivate the given tool.
		/// </summary>
		public void Deactivate(ITool tool)
		{
			lock (_activeToolLock)
				if (ActiveTool == tool)
					ActiveTool = DefaultTool;
		}

		public void SetMapControl(IMap map)
		{
			
		}
	}
}
