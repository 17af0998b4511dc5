// Stand-in for the coverage tool's tracker of the workspace that the IDE's features act on (the one whose results are in
// view), null while there is none.
using JetBrains.DataFlow;
using JetBrains.dotCover.Workspace;

namespace JetBrains.dotCover.Ide.Core.Workspaces.Model.Interface
{
  public interface IActiveWorkspaceTracker
  {
    IProperty<IWorkspace> ActiveWorkspace { get; }
  }
}
