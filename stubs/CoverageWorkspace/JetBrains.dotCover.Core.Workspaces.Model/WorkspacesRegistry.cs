// Stand-in for the coverage tool's registry of the open workspaces: each stays in it while the lifetime it was
// registered for lives.
using JetBrains.Application;
using JetBrains.DataFlow;
using JetBrains.dotCover.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.Workspace;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Core.Workspaces.Model
{
  [ShellComponent]
  public sealed class WorkspacesRegistry : IWorkspacesRegistry
  {
    private readonly CollectionEvents<IWorkspace> myWorkspaces;

    public WorkspacesRegistry(Lifetime lifetime)
    {
      myWorkspaces = new CollectionEvents<IWorkspace>(lifetime, "WorkspacesRegistry.Workspaces", new System.Collections.Generic.List<IWorkspace>());
    }

    public IReadonlyCollectionEvents<IWorkspace> Workspaces => myWorkspaces;

    public void RegisterWorkspace(Lifetime lifetime, IWorkspace workspace) => myWorkspaces.Add(lifetime, workspace);
  }
}
