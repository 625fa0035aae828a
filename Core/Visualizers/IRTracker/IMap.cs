/*
 * Declares an empty public class with no members, state or behavior.
 */
namespace Core.Visualizers.IRTracker
{
    public class IMap
    {
    }
}
