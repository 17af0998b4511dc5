// Stand-in for the platform's source of modification stamps: each is later than all before it.
using System.Threading;
using JetBrains.Application.Changes;

namespace JetBrains.DocumentModel
{
  public static class TimeStamp
  {
    private static long ourLast;

    public static ModificationStamp NextValue => new ModificationStamp(Interlocked.Increment(ref ourLast));
  }
}
