/*
 * Contract for objects that build a SharpMap layer for a given control and raise events asking
 * listeners to update or rebuild that layer.
 */
using SharpMap.Layers;

namespace Core.Maps.SMap
{
    public interface ICanProvideSharpLayer
    {
        event UpdateLayerDelegate UpdateLayer;
        event RebuildLayerDelegate RebuildLayer;

        ILayer GetSharpMapLayer(SharpMapControl control);
    }

	public delegate void UpdateLayerDelegate(ICanProvideSharpLayer layer);
	public delegate void RebuildLayerDelegate(ICanProvideSharpLayer layer);

}
