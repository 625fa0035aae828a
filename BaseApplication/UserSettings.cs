using Core.Displays.Interfaces;

using System.Collections.Generic;

namespace BaseApplication
{
  /// <summary>
  /// Reads layer entries from the application settings.
  /// </summary>
  public static class UserSettings
  {
    /// <summary>
    /// Loads a list of strings from the setting file.
    /// </summary>
    /// <returns>List of filenames</returns>
    public static List<string> LoadLayers()
    {
      // Copies the stored entries into a new list, so changes to it never touch the settings.
      List<string> layers = new List<string>();
      foreach (string layer in Properties.Settings.Default.LayerManager)
      {
        layers.Add(layer);
      }

      return layers;
    }
  }
}
