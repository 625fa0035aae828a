/*
 * Arithmetic, bounds and comparison operations on a generic T, supplied by each implementing
 * policy.
 */
namespace Core.Layers.Scripting.Splitting.Types
{
    public interface INumericalBinPolicy<T>
    {
        bool Within(T l, T m, T r);

        T Add(T l, T r);

        T IncreaseBoundry(T l);

        T MinValue();

        T MaxValue();

        int CompareTo(T l, T r);
    }
}
