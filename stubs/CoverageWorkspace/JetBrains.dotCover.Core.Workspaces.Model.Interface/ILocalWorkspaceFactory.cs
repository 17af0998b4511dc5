// Stand-in for the coverage tool's factory of the workspace whose host runs on this machine.
using JetBrains.dotCover.Workspace;

namespace JetBrains.dotCover.Core.Workspaces.Model.Interface
{
  public interface ILocalWorkspaceFactory : IWorkspaceFactory<IWorkspace>
  {
  }
}
