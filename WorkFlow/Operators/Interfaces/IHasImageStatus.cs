using WorkFlow.Interfaces;

namespace WorkFlow.Operators.Interfaces
{
    /// <summary>
    /// An operator that reports its progress over the frames (Set&lt;IImageStatus&gt;).
    /// </summary>
    public interface IHasImageStatus : IOperatorModifiable
    {
    }
}
