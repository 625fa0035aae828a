/*
 * Wraps a private Ninject kernel: Register binds a type to one fixed instance, and GetService
 * resolves that type through the same kernel.
 */
using WorkFlow.Interfaces;
using Ninject;

namespace ObneNex.Utility
{
    class WorkflowServiceProvider : IWorkflowServiceProvider
    {
        private StandardKernel _kernel = new StandardKernel(); 


        public T GetService<T>()
        {
            
            return _kernel.Get<T>();
        }

        public void Register<T>(T instance)
        {

            _kernel.Bind<T>().ToConstant(instance);
        }
    }
}
