/*
 * Observable flag telling whether the internal toolkit is available.
 */
using JetBrains.DataFlow;

namespace JetBrains.dotCover.Interactive.Presentation.InternalToolkit.Presenters.Interface
{
  public interface IInternalToolkitAvailabilityTracker
  {
    IProperty<bool> Available { get; }
  }
}
