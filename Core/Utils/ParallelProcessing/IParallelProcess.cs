/*
 * Contract for strategies that run a batch of parameterless actions.
 */
using System;
using Core;

namespace Core.Utils.ParallelProcessing
{
  public interface IParallelProcess
  {
    void Invoke(params Action[] actions);
  }
}
