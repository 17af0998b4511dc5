// Stand-in for the memory profiler's keeper of computed model entities for a while after their last use; the stand-in
// model keeps none.
using System;
using JetBrains.dotMemory.Core.Foundation;

namespace JetBrains.dotMemory.Core.Foundation.Impl
{
  public sealed class TimedReferenceService : ITimedReferenceService
  {
    public TimedReferenceService(TimeSpan keepAlive)
    {
      KeepAlive = keepAlive;
    }

    public TimeSpan KeepAlive { get; }
  }
}
