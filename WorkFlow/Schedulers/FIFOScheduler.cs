using System;
using System.Collections.Generic;
using System.Threading;

namespace WorkFlow.Schedulers
{
    using WorkFlow.Interfaces;

    // Generic scheduler where certain types can be specified for the stored workflow and the stored task
    public class FIFOScheduler<S, T> : IScheduler where S : ISchedulable where T : IAbstractTask, new()
    {
        
        private Queue<T> _queue;


        /// <summary>
        /// Slot 0 is signalled once per insert and wakes one waiter; slot 1 stays set while
        /// interrupted. WaitAny returns the lowest signalled index, so a queued task still wins
        /// over an interrupt.
        /// </summary>
        private WaitHandle[] handles = new WaitHandle[]
        {
            new AutoResetEvent(false),
            new ManualResetEvent(false)
        };
        
        public FIFOScheduler()
        {
            // 200 is only the starting capacity; the queue grows past it.
            _queue = new Queue <T> (200);
        }

        public void Insert(ISchedulable element)
        {

            T task;

            lock (_queue)
            {
                // A new T wraps each element, so every task holds exactly one inserted element.
                task = new T();

                task.Add(element);

                _queue.Enqueue(task);

                // the parameter 0 is a particular event of the handle array
                ((AutoResetEvent)handles[0]).Set();


            }


        }

        public IAbstractTask Extract()
        {
            return this.Extract(-1);

        }

        /// <summary>
        /// Retrieves task from queue.
        /// 
        /// If there is no task, the call blocks until a task becomes available
        /// </summary>
        /// <returns>The dequeued task</returns>
        /// 
        // overloaded so extract could be called without a timeout, where it extracts indefinitely
        public IAbstractTask Extract(int timeoutMilliS)
        {


            try
            {
                while (true)
                {
                    // the wait.waitany function is looking at the set that is called on the handle object
                    // basically, the thread will wait until the predetermined timeout, until a task is inserted or until the scheduler is interrupted
                    // timeout milliseconds indicates how long the function for the thread will be bocking before the handle recieves data
                    if (!(WaitHandle.WaitAny(handles, timeoutMilliS, true) == 0))
                        break;


                    lock (_queue)
                    {
                        // The event may be signalled while the queue is already empty, since
                        // another extractor can take the item first; the loop then waits again.
                        if (_queue.Count > 0)
                        {
                            T res = _queue.Dequeue();

                            // The auto-reset event cleared itself on this wake, so it is set again
                            // here or a second waiter would sleep with items still queued.
                            if (_queue.Count > 0)
                            {
                                //Someone is waiting already for the next job
                                ((AutoResetEvent)handles[0]).Set();
                            }

                            return res;
                        }


                    }

                }

                return default(T);
            }

            catch (Exception)
            {
                // Any failure during the wait or dequeue is reported the same way as a timeout, as
                // default(T).
                return default(T);
            }
        }

        // locks the workload queue and peeks at the next element without removing it.
        public IAbstractTask Peek()
        {
            lock (_queue)
            {
                if (_queue.Count > 0)
                    return _queue.Peek();
                return default(T);
            }
        }


        public int Count()
        {
            int result;

            lock (_queue)
            {
                result = _queue.Count;
            }

            return result;
        }

        public void Interrupt()
        {
            ((ManualResetEvent)handles[1]).Set();
        }

        public void Resume()
        {
            ((ManualResetEvent)handles[1]).Reset();
        }

        /// <summary>
        /// Tasks are queued as soon as they are inserted, so there is never a pending step to
        /// release.
        /// </summary>
        public bool Next()
        {
            return true;
        }


    }
}
