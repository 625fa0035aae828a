using WorkFlow.Interfaces;

namespace WorkFlow.Operators.Interfaces
{
    /// <summary>
    /// An operator configured by a dictionary handed to Set.
    /// </summary>
    public interface IHasDictionary : IOperatorModifiable
    {
    }
}
