/*
 * A user control that hosts a player display and offers a file dialog filter. Setting Display
 * replaces any child control with the new display, docked to fill the container.
 * getSupportedFileFilter returns a filter string of description and pattern pairs separated by
 * bars.
 */
using BaseApplication.Properties;
using Core.Displays.Interfaces;
using Core.Layers.Interfaces;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BaseApplication
{
  public partial class VideoContainer : UserControl
  {
    private IPlayerControl _display;

    public VideoContainer()
    {
      InitializeComponent();
    }

    public IPlayerControl Display
    {
      get { return _display; }
      set
      {
        _display = value;
        // The value must be non-null and derive from Control; otherwise the cast gives null and
        // the Dock assignment throws.
        Control input = _display as Control;
        input.Dock = DockStyle.Fill;
        input.Location = new Point(0, 0);
        input.Name = "displayControl";
        input.Size = new Size(270, 442);
        input.TabIndex = 0;
        // Clearing first keeps a single display in the container when Display is set again.
        Controls.Clear();
        this.Controls.Add(input);
      }
    }

    public string getSupportedFileFilter()
    {
      // The first pair joins several patterns with semicolons, so the dialog can show all of them
      // at once.
      string filter = "All supported files|*.ipan; *.pdata; *.pgr; *.mdb; *.avi; *.flv; *.hrs; *.hif; *.url|";
      filter += "IMove File|*.ipan|";
      filter += "IMove export|*.pdata|";
      filter += "Ladybug|*.pgr|";
      filter += "Acces Database|*.mdb|";
      filter += "Ladybug avi export|*.avi|";
      filter += "Ladybug flv export|*.flv|";
      filter += "Telviren Movie File|*.hrs|";
      filter += "Telviren Index File|*.hif|";
      filter += "Telviren Setup File|*.hsf|";
      filter += "Telviren website|*.url";
      return filter;
    }
  }
}
