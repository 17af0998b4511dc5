// Stand-in for the coverage tool's factory of a kind of workspace, which the solution coverage binds to.
using System.Collections.Generic;
using JetBrains.Lifetimes;
using JetBrains.dotCover.Workspace;

namespace JetBrains.dotCover.Core.Workspaces.Model.Interface
{
  public interface IWorkspaceFactory<TWorkspace> where TWorkspace : class, IWorkspace
  {
    /// <summary>False when no workspace could be made; the workspace lives until its lifetime's definition ends.</summary>
    bool CreateWorkspace(IEnumerable<object> contextComponents, out LifetimeDefinition workspaceLifetimeDefinition, out TWorkspace workspace);
  }
}
