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
      Exception failure = null;

      // Each item gets its own event, and the wait below ends once every queued action has set
      // its event; they are waited on one by one, as WaitAll takes at most 64 handles.
      for (var i = 0; i < action.Length; i++)
      {
        resetEvents[i] = new ManualResetEvent(false);
        // The index is passed as state so each callback reads its own slot.
        ThreadPool.QueueUserWorkItem(index =>
        {
          try { action[(int)index](); }
          catch (Exception ex) { Interlocked.CompareExchange(ref failure, ex, null); }
          finally { resetEvents[(int)index].Set(); }
        }, i);
      }

      foreach (var resetEvent in resetEvents)
        resetEvent.WaitOne();
      if (failure != null)
        throw new System.Reflection.TargetInvocationException(failure);
    }

    #endregion IParallelProcess Members
  }
}
