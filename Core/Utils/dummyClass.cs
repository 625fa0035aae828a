/*
 * Defines an internal class with no members beyond an empty parameterless constructor.
 */
using System.Runtime.CompilerServices;

namespace Core.Utils
{
    class dummyClass
    {
        public dummyClass()
        {
        }
    }
}
