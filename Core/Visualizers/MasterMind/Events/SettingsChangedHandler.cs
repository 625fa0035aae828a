/*
 * Declares the delegate signature for events that carry SettingsChangedEventArgs.
 */
namespace Core.Visualizers.MasterMind.Events {
  public delegate void SettingsChangedHandler(object sender, SettingsChangedEventArgs args);
}
