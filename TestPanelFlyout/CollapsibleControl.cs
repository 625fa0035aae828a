using System.Windows.Forms;

namespace TestPanelFlyout
{
  /// <summary>
  /// Sections stacked from the top, each a header button over its content; clicking a header
  /// collapses or expands the content.
  /// </summary>
  public class CollapsibleControl : UserControl
  {
    public CollapsibleControl()
    {
      AutoScroll = true;
    }

    /// <summary>
    /// Adds the section below the ones added before.
    /// </summary>
    public void AddSection(CollapsibleControlSection section)
    {
      section.Content.Dock = DockStyle.Top;
      section.Header.Dock = DockStyle.Top;
      // Docking runs from the last control to the first, so each new control goes to the front.
      Controls.Add(section.Header);
      section.Header.BringToFront();
      Controls.Add(section.Content);
      section.Content.BringToFront();
    }
  }

  /// <summary>
  /// One section: a header with its title and the content it shows when expanded.
  /// </summary>
  public class CollapsibleControlSection
  {
    public CollapsibleControlSection(string title, Control content)
    {
      Content = content;
      Header = new Button { Text = title, TextAlign = System.Drawing.ContentAlignment.MiddleLeft, FlatStyle = FlatStyle.Flat };
      Header.Click += (s, e) => State = State == ListHeaderState.Expanded ? ListHeaderState.Collapsed : ListHeaderState.Expanded;
    }

    public event ListHeaderStateChangedEventHandler StateChanged;

    public Button Header { get; private set; }

    public Control Content { get; private set; }

    private ListHeaderState _state;

    public ListHeaderState State
    {
      get { return _state; }
      set
      {
        if (value == _state)
        {
          return;
        }
        _state = value;
        Content.Visible = value == ListHeaderState.Expanded;
        if (StateChanged != null)
        {
          StateChanged(this, new ListHeaderStateChangedEventArgs(value));
        }
      }
    }
  }

  /// <summary>
  /// The content of a toolbox section: a list of tool names to pick from.
  /// </summary>
  public class ToolboxContentControl : ListBox
  {
  }
}
