/*
 * Holds one task for a worker slot and runs it when the bound DoWork event fires, so addTask must
 * come first.
 */
using System;
using WorkFlow.Interfaces;
using System.ComponentModel;

namespace WorkFlow.Workers
{
    public class WorkerMethods
    {
        IAbstractTask _task;
        int _id;

        public WorkerMethods(int id) { _id = id; }

        public void addTask(IAbstractTask task) { _task = task; }

        public void DoWork(Object sender, DoWorkEventArgs e) {
            _task.PerformTask();
        }
    }
}
