/*
 * Runs the actions one after another on the calling thread, in array order.
 */
using System;
using Core;

namespace Core.Utils.ParallelProcessing
{
  public class Linear : IParallelProcess
  {
    #region IParallelProcess Members

    public void Invoke(params Action[] actions)
    {
      // An exception from one action ends the loop, so the later actions never run.
      foreach (var action in actions)
        action();
    }

    #endregion IParallelProcess Members
  }
}
