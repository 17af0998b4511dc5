// Stand-in for the profiler launcher's opening of the snapshots it took in a viewer (a program with windows, not
// rebuilt), created as a component; the parts take it and call none of its members.
using JetBrains.Application;

namespace JetBrains.Profiler.InternalLauncher.SnapshotManagement
{
  [ShellComponent]
  public class OpenSnapshotUtil
  {
  }
}
