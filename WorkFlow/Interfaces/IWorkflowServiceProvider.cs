namespace WorkFlow.Interfaces
{
    /// <summary>
    /// Hands services to the operators that the builder creates.
    /// </summary>
    public interface IWorkflowServiceProvider
    {
        T GetService<T>();
        void Register<T>(T instance);
    }
}
