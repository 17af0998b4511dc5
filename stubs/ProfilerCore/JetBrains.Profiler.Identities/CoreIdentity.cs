// Stand-in for the profiler's identity of a core connected to a profiled process.
using System;

namespace JetBrains.Profiler.Identities
{
  public class CoreIdentity
  {
    public CoreIdentity(Guid coreGuid)
    {
      CoreGuid = coreGuid;
    }

    public Guid CoreGuid { get; }
  }
}
