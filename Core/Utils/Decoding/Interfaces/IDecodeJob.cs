/*
 * Declares an internal class (the C# default when no access modifier is given) that has no
 * members.
 */
namespace Core.Utils.Decoding.Interfaces
{
    class IDecodeJob
    {
    }
}
