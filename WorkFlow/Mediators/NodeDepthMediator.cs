/*
 * Runs a background loop that processes the scheduler's tasks in rounds. First it polls Next until
 * that returns true. Then it calls Extract once for each job counted at that moment, waiting for
 * an available worker before each call. Finally it waits for the worker's AllDone before starting
 * the next round. The constructor takes the scheduler, but Worker must be set before Start.
 */
using System;
using WorkFlow.Interfaces;
using System.Threading;

namespace WorkFlow.Mediators
{
	public class NodeDepthMediator : IMediator
	{
		private int      _sleepTime;
		private Thread   _thread;
		private bool     _running;
		private bool     _pause;
		private object   _threadLock;
		private IScheduler  _scheduler;
		private IWorker     _worker;
		private enum STATE
		{
			SCHEDULE = 0,
			ACTIVE,
			WAITING
		};
		private STATE _state;
		public NodeDepthMediator(IScheduler scheduler)
		{
			_thread = new Thread(Run);
			_threadLock = new System.Object();
			_scheduler = scheduler;
			_sleepTime = 10;
			_running = false;
			_pause = false;
			_state = STATE.SCHEDULE;
		}
		private void Run()
		{
			while(_running)
			{
				// This check runs only between full rounds, so Suspend takes effect after the
				// current batch has finished.
				if(_pause)
				{
				    lock(_threadLock)
					{
						while(_pause)
						{
							System.Threading.Monitor.Wait(_threadLock);
						}
					}
				}

				while(_state == STATE.SCHEDULE)
				{
					if(_scheduler.Next() == true)
					{
						_state = STATE.ACTIVE;
					}
					else
					{
						_thread.Join(_sleepTime);
					}
				}

				// The batch size is fixed here. For example, if Count is 3, Extract is called
				// three times even when some calls return null. Tasks added later wait for the
				// next round.
				int jobs = _scheduler.Count();
				while(_state == STATE.ACTIVE)
				{
					if(jobs > 0)
					{
						if(_worker.Available())
						{
							IAbstractTask atask = _scheduler.Extract();
							if(atask != null)
							{
								_worker.Process(atask);
							}
							jobs--;
						}
						else
						{
							_thread.Join(_sleepTime);
						}
					}
					else
					{
						_state = STATE.WAITING;
					}
				}

				// Waiting for AllDone keeps the next round from starting while tasks from this one
				// are still being processed.
				while(_state == STATE.WAITING)
				{
					if(_worker.AllDone())
					{
						_state = STATE.SCHEDULE;
					}
					else
					{
						_thread.Join(_sleepTime);
					}
				}
			}
		}
		public void Start()
		{
			_running = true;
			_thread.Start();
		}
		public void Stop()
		{
			_running = false;
			_thread.Abort();
		}
		public void Suspend()
		{
			_pause = true;
		}
		public void Resume()
		{
			_pause = false;
			lock(_threadLock)
			{
				Monitor.Pulse(_threadLock);
			}
		}
		public void Scheduler(IScheduler sc)
		{
			_scheduler = sc;
		}
		public void Worker(IWorker wr)
		{
			_worker = wr;
		}
	}
}
