// Stand-in for the platform's locks of a solution: those of its components, else the shell's.
using JetBrains.ProjectModel;

namespace JetBrains.Application.Threading
{
  public static class SolutionLocksEx
  {
    extension(ISolution solution)
    {
      public IShellLocks Locks =>
        solution.TryGetComponent<IShellLocks>() ?? JetBrains.MelbeTra.Resources.Shell.Shell.Instance.Locks;
    }
  }
}
