// Stand-in for the coverage tool's registry of the open workspaces.
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.dotCover.Workspace;

namespace JetBrains.dotCover.Core.Workspaces.Model.Interface
{
  public interface IWorkspacesRegistry
  {
    /// <summary>The workspace stays registered while the lifetime lives.</summary>
    void RegisterWorkspace(Lifetime lifetime, IWorkspace workspace);

    /// <summary>The workspaces registered now, followed as they come and go.</summary>
    IReadonlyCollectionEvents<IWorkspace> Workspaces { get; }
  }
}
