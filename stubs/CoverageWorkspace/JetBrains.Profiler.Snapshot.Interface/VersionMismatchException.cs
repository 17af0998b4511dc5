// Stand-in for the profilers' failure to read a snapshot of a version that is no longer read.
using System;

namespace JetBrains.Profiler.Snapshot.Interface
{
  public class VersionMismatchException : Exception
  {
    public VersionMismatchException(string message) : base(message)
    {
    }
  }
}
