/*
 * Extension method that runs an action on each item on thread-pool threads, in batches of up to
 * 64, finishing each batch before starting the next.
 */
using System;
using System.Linq;
using System.Threading;
using Core;

namespace Core.Utils.ParallelProcessing
{
  public static class TelvirenParallel
  {
    public static void EachParallel<T>(this System.Collections.Generic.IEnumerable<T> list, Action<T> action)
    {
      // Materializes the sequence once so the later counting, Skip and Take do not enumerate the
      // source again.
      list = list.ToArray();
      int count = list.Count();
      if (count == 0) return;
      else if (count == 1)
      {
        action(list.First());
        return;
      }
      // The batch count rounds up: 130 items give (130+63)/64 = 3 batches of 64, 64 and 2.
      for (int k = 0; k < (list.Count() + 63) / 64; k++)
      {
        var sublist = list.Skip(k * 64).Take(64);
        var resetEvents = new ManualResetEvent[sublist.Count()];
        int i = 0;
        foreach (var item in sublist)
        {
          resetEvents[i] = new ManualResetEvent(false);
          ThreadPool.QueueUserWorkItem((data) => { var idx = (int)((object[])data)[0]; action((T)((object[])data)[1]); resetEvents[idx].Set(); }, new object[] { i, item });
          i++;
        }
        // WaitAll accepts at most 64 handles, which sets the batch size.
        WaitHandle.WaitAll(resetEvents);
      }
    }
  }
}
