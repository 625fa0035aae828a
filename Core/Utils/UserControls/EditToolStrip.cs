/*
 * Hosts a tool strip whose buttons switch tools in an IToolsManager and keep each button's checked
 * state in step with the manager's active tool. A button maps to a tool by its Tag, or by its Text
 * when Tag is not a string, through FindTool. A click changes the active tool, and the manager's
 * ActiveToolChanged event then refreshes the checked state of every mapped button.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using ObneNex.Interfaces;

namespace Core.Utils.UserControls
{
    /// <summary>
    /// The Edit tool strip widget.
    /// </summary>
    public partial class EditToolStrip : UserControl
    {
        private readonly IToolsManager _toolsManager;

        /// <summary>
        /// Gets the tool strip.
        /// </summary>
        /// <value>The tool strip.</value>
        public ToolStrip ToolStrip
        {
            get
            {
                return toolStrip1;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EditToolStrip"/> class.
        /// </summary>
        public EditToolStrip()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EditToolStrip"/> class.
        /// </summary>
        /// <param name="toolsManager">The tools manager.</param>
        /// <exception cref="System.ArgumentNullException">toolsManager</exception>
        public EditToolStrip(IToolsManager toolsManager) : this()
        {
            if (toolsManager == null)
                throw new ArgumentNullException("toolsManager");

            _toolsManager = toolsManager;
            // Subscribing here lets tool changes made elsewhere update the buttons as well.
            toolsManager.ActiveToolChanged += OnActiveToolChanged;

            // Syncs the initial checked states with whatever tool is already active.
            UpdateToolButtonsCheckedStates();
        }

        private void OnActiveToolChanged(object sender, EventArgs e)
        {
            UpdateToolButtonsCheckedStates();
        }

        private void UpdateToolButtonsCheckedStates()
        {
            // The event may be raised off the UI thread, so the update is reposted to the
            // control's thread asynchronously.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(UpdateToolButtonsCheckedStates));
                return;
            }

            foreach (ToolStripButton button in toolStrip1.Items.OfType<ToolStripButton>())
            {
                ITool tool = GetToolFromButton(button);
                // Buttons with no matching tool keep their current checked state.
                if (tool != null)
                    button.Checked = _toolsManager.ActiveTool == tool;
            }
        }

        private void OnToolButtonClick(object sender, EventArgs e)
        {
            ToolStripButton button = sender as ToolStripButton;
            if (button != null)
            {
                ITool tool = GetToolFromButton(button);

                // A button whose tool cannot be found is unchecked again, so it never appears
                // active.
                if (tool != null)
                {
                    // With CheckOnClick set, Checked has already toggled when Click fires, so it
                    // holds the new state: checking activates the tool and unchecking deactivates
                    // it.
                    if (button.Checked)
                    {
                        _toolsManager.ActiveTool = tool;
                    }
                    else
                    {
                        _toolsManager.Deactivate(tool);
                    }
                }
                else button.Checked = false;
            }
        }

        private ITool GetToolFromButton(ToolStripButton button)
        {
            // The select button's Tag is "Select", so that string is the name passed to FindTool
            // rather than its Text.
            string toolName = button.Tag as string ?? button.Text;
            return _toolsManager.FindTool(toolName);
        }
    }
}
