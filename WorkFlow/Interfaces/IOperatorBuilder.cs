namespace WorkFlow.Interfaces
{
    /// <summary>
    /// Creates an operator from its full type name; null when no such operator is known.
    /// </summary>
    public interface IOperatorBuilder
    {
        IBaseOperator Build(string operatorName);
    }
}
