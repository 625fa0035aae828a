/*
 * Contract for a source that pushes view directions to registered views.
 */
using Core.Views.Interfaces;

namespace Core.Utils.ViewDirectionControl
{
  public interface ICanChangeViewDirection
  {
    void Add(ICanSetViewDirection view);
    void Remove(ICanSetViewDirection view);
  }
}
