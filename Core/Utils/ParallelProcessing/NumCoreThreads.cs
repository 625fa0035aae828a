/*
 * Declares a class that has no members.
 */
using Core;

namespace Core.Utils.ParallelProcessing
{
  public class NumCoreThreads
  {
  }
}
