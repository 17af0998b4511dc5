// Stand-in for the platform's helpers of a lock's side: the side held until the cookie is disposed (the stand-in's
// sides are not interrupted while they wait).
using System;

namespace JetBrains.Util.Concurrency
{
  public static class SyncHelper
  {
    public static IDisposable InterruptableUsing(ISync sync) => sync.Using();
  }
}
