/*
 * Contract each visualizer implements: initialise and close hooks plus a name string.
 */
namespace Core.Visualizers.Interfaces
{
    public interface IVisualizer
    {
        void Init();
        void Close();
        string VisualizerName { get; }
    }
}
