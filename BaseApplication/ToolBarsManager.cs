/*
 * Holds references to five tool strips behind IToolBarsManager; each is a plain settable property
 * with no logic, set and read elsewhere.
 */
using ObneNex.Interfaces;
using System.Windows.Forms;

namespace BaseApplication
{
  /// <summary>
  /// Telviren Tools bars
  /// </summary>
  public class ToolBarsManager : IToolBarsManager
  {
    public ToolStrip AnnotationsToolBar { get; set; }
    public ToolStrip PlayerControlToolBar { get; set; }
    public ToolStrip ModulesToolBar { get; set; }
    public ToolStrip SurfaceModuleToolBar { get; set; }
    public ToolStrip EditToolsToolBar { get; set; }
  }
}
