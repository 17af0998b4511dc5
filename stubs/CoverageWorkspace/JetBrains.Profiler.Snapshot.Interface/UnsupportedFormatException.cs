// Stand-in for the profilers' failure to read a snapshot of a format they don't know.
using System;

namespace JetBrains.Profiler.Snapshot.Interface
{
  public class UnsupportedFormatException : Exception
  {
    public UnsupportedFormatException(string message) : base(message)
    {
    }
  }
}
