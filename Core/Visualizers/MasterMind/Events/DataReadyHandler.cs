/*
 * Declares the delegate signature for events that carry DataReadyEventArgs.
 */
namespace Core.Visualizers.MasterMind.Events {
  public delegate void DataReadyHandler(object sender, DataReadyEventArgs args);
}
