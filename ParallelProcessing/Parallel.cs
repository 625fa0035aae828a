/*
 * Starts every action with the delegate's BeginInvoke, then waits on each in turn with EndInvoke,
 * which rethrows an action's exception.
 */
using System;
using Core.Utils.ParallelProcessing;
using System.Linq;

namespace ParallelProcessing
{
  public class Parallel : IParallelProcess
  {
    #region IParallelProcess Members

    public void Invoke(params Action[] actions)
    {
      // ToArray starts all the actions before the first EndInvoke blocks.
      var res = actions.Select(myAction => new { myAction, myResult = myAction.BeginInvoke(null, null) }).ToArray();
      foreach (var item in res)
        item.myAction.EndInvoke(item.myResult);
    }

    #endregion IParallelProcess Members
  }
}
