#region

using System.Collections.Generic;
using System.Drawing;
using System.Linq;

#endregion

namespace Core.Views.OpenGL
{
  /// <summary>
  /// Gives access to the stored settings of the generic view.
  /// </summary>
  public static class GenericViewSettingsManager
  {
    /// <summary>
    /// Size of the snapshots; setting it saves the settings.
    /// </summary>
    public static Size SnapShotSize
    {
      get { return Resources.GenericView.Default.ScreenShotSize; }
      set
      {
        Resources.GenericView.Default.ScreenShotSize = value;
        // Every assignment is written to the stored user settings at once.
        Save();
      }
    }

    public static List<string> AvailableSnapShotSizes
    {
      // Each entry between ';' separators becomes one list item, so "a;b" gives two items and an
      // empty setting gives one empty string. A new list is built on every read.
      get { return Resources.GenericView.Default.AvailableSnapShotSizes.Split(';').ToList(); }
    }

    private static void Save()
    {
      Resources.GenericView.Default.Save();
    }
  }
}
