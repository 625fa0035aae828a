/*
 * Delegate signature for events that pass NewGeotiffUrlEventArgs along with their sender.
 */
namespace Core.Visualizers.OrthoProjection.events {
    public delegate void NewGeotiffUrlHandler(object sender,NewGeotiffUrlEventArgs args);
}
