/*
 * Contract for controllers that expose a read-only ILayerManager to callers.
 */
using Core.Layers.Interfaces;

namespace Core.Visualizers.Interfaces
{
    public interface IBaseController
    {
        ILayerManager LayerManager { get; }
    }
}
