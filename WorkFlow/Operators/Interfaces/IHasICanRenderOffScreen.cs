using WorkFlow.Interfaces;

namespace WorkFlow.Operators.Interfaces
{
    /// <summary>
    /// An operator that draws through a view that renders off screen
    /// (Set&lt;ICanRenderOffScreen&gt;).
    /// </summary>
    public interface IHasICanRenderOffScreen : IOperatorModifiable
    {
    }
}
