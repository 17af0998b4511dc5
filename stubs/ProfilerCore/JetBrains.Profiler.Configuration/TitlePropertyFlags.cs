// Stand-in for the profiler's marks of a configuration's title: whether it may be shortened for display (a path).
using System;

namespace JetBrains.Profiler.Configuration
{
  [Flags]
  public enum TitlePropertyFlags
  {
    None = 0,
    Shortable = 1
  }
}
