/*
 * Runs a background loop that takes tasks from the assigned scheduler and passes them to the
 * assigned worker whenever the worker reports itself available. The loop calls both without null
 * checks, so Scheduler and Worker must be set before Start. Suspend and Resume park and wake the
 * loop through the shared _threadLock.
 */
using System;
using System.Linq;
using System.Threading;
using log4net;
using WorkFlow.Interfaces;

namespace WorkFlow.Mediators
{
	public class Mediator : IMediator 
	{
		private object _threadLock;
		private int _sleepTime;
		private Thread _thread;
		private bool _running;
		private bool _pause;
		private IScheduler     _scheduler;
		private IWorker        _worker;
		private static readonly ILog log = LogManager.GetLogger(typeof(Mediator));
		public Mediator()
		{
			_thread = new Thread(Run);
			_thread.IsBackground = true;
			_sleepTime = 10;
			_running = false;
			_threadLock=new object();
			_pause = false;
		}
		public void Scheduler(IScheduler sc)
		{
			_scheduler = sc;
		}
		public void Worker(IWorker wr)
		{
			_worker = wr;
		}
		void Run()
		{
			IAbstractTask atask = null;

			// The loop ends once Stop clears _running.
			while(_running)
			{
				if(_pause)
				{
					lock(_threadLock)
					{
						// Re-checking _pause after each wake keeps the loop parked until Resume
						// has actually cleared it.
						while(_pause)
							Monitor.Wait(_threadLock);
					}
				}

				if(_worker.Available())
				{
					if(_scheduler.Count() > 0)
					{
						atask = _scheduler.Extract();
						if(atask != null)
						{
							_worker.Process(atask);
						}

					}
					else
					{
						// Joining its own thread cannot complete, so this just waits _sleepTime
						// (10 ms) before polling again.
						_thread.Join(_sleepTime);
					}
				}
				else
				{
					_thread.Join(_sleepTime);
				}
			}


		}

		public void Start()
		{
			if (log.IsDebugEnabled) {
				log.Debug ("Start");
			}
			_running = true;
			_thread.Start();
		}
		public void Stop()
		{
			if (log.IsDebugEnabled) {
				log.Debug ("Stop");
			}
			_running = false;
			// Gives the loop 10 ms to see _running as false before the thread is aborted.
			Thread.Sleep(10);
			_thread.Abort();
		}
		public void Suspend()
		{
			if (log.IsDebugEnabled) {
				log.Debug ("Suspend");
			}
			_pause = true;
		}
		public void Resume()
		{
			if (log.IsDebugEnabled) {
				log.Debug ("Resume");
			}
			_pause = false;
			lock(_threadLock)
			{
				Monitor.Pulse(_threadLock);
			}
		}
	}
}
