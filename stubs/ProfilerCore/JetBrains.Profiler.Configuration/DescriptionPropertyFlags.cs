// Stand-in for the profiler's marks of a described setting: shown among the main ones, never shown, or a list.
using System;

namespace JetBrains.Profiler.Configuration
{
  [Flags]
  public enum DescriptionPropertyFlags
  {
    None = 0,
    Main = 1,
    Hidden = 2,
    Array = 4
  }
}
