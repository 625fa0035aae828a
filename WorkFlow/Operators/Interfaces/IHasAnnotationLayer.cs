using WorkFlow.Interfaces;

namespace WorkFlow.Operators.Interfaces
{
    /// <summary>
    /// An operator that writes into an annotation layer (Set&lt;AnnotationLayer&gt;).
    /// </summary>
    public interface IHasAnnotationLayer : IOperatorModifiable
    {
    }
}
