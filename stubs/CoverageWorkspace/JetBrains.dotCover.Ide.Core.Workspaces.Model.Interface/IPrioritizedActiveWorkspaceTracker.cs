// Stand-in for one source of the active workspace (a window of results, the solution's coverage, ...): its workspace,
// and its priority among the sources.
using JetBrains.DataFlow;
using JetBrains.dotCover.Workspace;

namespace JetBrains.dotCover.Ide.Core.Workspaces.Model.Interface
{
  public interface IPrioritizedActiveWorkspaceTracker
  {
    int Priority { get; }

    IProperty<IWorkspace> ActiveWorkspace { get; }
  }
}
