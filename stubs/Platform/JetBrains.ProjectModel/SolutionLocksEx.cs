// Stand-in for the platform's locks of an open solution: the shell's locks, as its container holds them.
using JetBrains.Application.Threading;

namespace JetBrains.ProjectModel
{
  public static class SolutionLocksEx
  {
    extension(ISolution solution)
    {
      public IShellLocks Locks => solution.GetComponent<IShellLocks>();
    }
  }
}
