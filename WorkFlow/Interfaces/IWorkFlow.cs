using System.Collections.Generic;

namespace WorkFlow.Interfaces
{
    /// <summary>
    /// A running workflow: packets go in at its root operator; its graph can be changed by merging
    /// and removing configuration files, and its operators are found by interface.
    /// </summary>
    public interface IWorkFlow
    {
        void Start();
        void Stop();
        void Scheduler(IScheduler scheduler);
        void Mediator(IMediator mediator);
        void Insert(object o);
        List<IBaseOperator> GetOperatorsByInterface<TYPE>();
        void AppendGraph(string filename);
        void RemoveGraph(string filename);
        bool HasGraph(string filename);
        void ReplaceInGraph(string xml);
        object GetConfig(string key);
        void SetConfig(string key, object val);
        IDictionary<string, object> GetConfiguration();
    }
}
