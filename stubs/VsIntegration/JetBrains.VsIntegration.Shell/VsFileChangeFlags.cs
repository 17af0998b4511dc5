// Stand-in for the IDE integration's kinds of change of a file that Visual Studio's file change service tells (its
// values are Visual Studio's).
using System;

namespace JetBrains.VsIntegration.Shell
{
  [Flags]
  public enum VsFileChangeFlags
  {
    Attr = 1,
    Time = 2,
    Size = 4,
    Del = 8,
    Add = 16
  }
}
