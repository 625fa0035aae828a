/*
 * Declares the layer-ready event delegate and two layer kinds: frame and marker.
 */
namespace Core.Visualizers.MasterMind.Events {
  using Core.Layers.Interfaces;

  public delegate void LayerReadyHandler(object sender, LayerReadyEventArgs args);

  public enum LayerType {
    FRAME,
    MARKER
  }
}
