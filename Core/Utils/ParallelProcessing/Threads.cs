/*
 * Runs each action on a new thread but joins it before starting the next, so actions run one at a
 * time, in order.
 */
using System;
using System.Threading;
using Core;

namespace Core.Utils.ParallelProcessing
{
  public class Threads : IParallelProcess
  {
    #region IParallelProcess Members

    public void Invoke(params Action[] actions)
    {
      Thread myThread;
      foreach (var myAction in actions)
      {
        myThread = new Thread(() => myAction());
        myThread.Start();
        myThread.Join();
      }
    }

    #endregion IParallelProcess members
  }
}
