using System;
using System.Threading;
using Core;

namespace Core.Utils.ParallelProcessing
{
  public class ThreadsPool : IParallelProcess
  {
    #region IParallelProcess Members

    public void Invoke(params System.Action[] action)
    {
      var resetEvents = new ManualResetEvent[action.Length];

      // Each item gets its own event, and WaitAll returns once every queued action has set its
      // event.
      for (var i = 0; i < action.Length; i++)
      {
        resetEvents[i] = new ManualResetEvent(false);
        // The index is passed as state so each callback reads its own slot.
        ThreadPool.QueueUserWorkItem(index => { action[(int)index](); resetEvents[(int)index].Set(); }, i);
      }

      WaitHandle.WaitAll(resetEvents);
    }

    #endregion IParallelProcess Members
  }
}
