using System;
using WorkFlow.Interfaces;
using System.ComponentModel;

namespace WorkFlow.Workers
{
    public class MultiThreadPoolWorker : IWorker
    {   
        private int _numThreads;
        private BackgroundWorker[] _bw;
        WorkerMethods[] _wm;
        
        private readonly Object _lock = new Object();
        
        // for dynamic creation based on input
        public MultiThreadPoolWorker() { }
        
        public MultiThreadPoolWorker(int numberOfThreads)
        {
            _numThreads = numberOfThreads;
            _bw         = new BackgroundWorker[_numThreads];
            _wm         =  new WorkerMethods[_numThreads];
            
            for(int i=0; i!=_numThreads; ++i) {
                _bw[i] = new BackgroundWorker();
                _wm[i] = new WorkerMethods(i);
                // Each worker is paired with the WorkerMethods at the same index, so Process can
                // give that worker its task.
                _bw[i].DoWork += new DoWorkEventHandler(_wm[i].DoWork);
                // The worker keeps a task's exception for its completion; it is written to the
                // console, as the threadless workflow does.
                _bw[i].RunWorkerCompleted += (sender, e) => { if (e.Error != null) Console.WriteLine(e.Error); };
            }
        }

        /// <summary>
        /// Hands t to the first idle worker and starts it; returns false, leaving t unrun, when all
        /// workers are busy.
        /// </summary>
        public bool Process(IAbstractTask t) {
            // The lock stops two callers from choosing the same idle worker and starting it twice.
            lock(_lock) {
                for(int i=0; i!=_numThreads; ++i) {
                    if (!_bw[i].IsBusy) {
                        // The task must be set before RunWorkerAsync, because DoWork reads it on
                        // the worker thread.
                        _wm[i].addTask(t);
                        _bw[i].RunWorkerAsync();
                        
                        return true;
                    }
                }
            }
            
            return false;
        }
        public bool Available() {
            for(int i=0; i!=_numThreads; ++i) {
                if (!_bw[i].IsBusy) {
                    return true;
                }
            }
            
            return false;
        }
        
        /// <summary>
        /// True only when no worker reports busy.
        /// </summary>
        public bool AllDone() {
            lock(_lock) {
                for(int i=0; i!=_numThreads; ++i) {
                    if (_bw[i].IsBusy) {
                        return false;
                    }
                }
            }
            
            return true;
        }
    }
}
