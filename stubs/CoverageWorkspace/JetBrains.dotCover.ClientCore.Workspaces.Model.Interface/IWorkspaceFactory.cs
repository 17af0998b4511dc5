// Stand-in for the coverage workspace client's factory of workspaces, each holding one snapshot at a time.
using System.Collections.Generic;
using JetBrains.dotCover.Workspace;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.ClientCore.Workspaces.Model.Interface
{
  public interface IWorkspaceFactory
  {
    /// <summary>False when no workspace could be made; the workspace lives until its lifetime's definition ends, and its
    /// container holds the context's objects.</summary>
    bool CreateWorkspace(IEnumerable<object> contextComponents, out LifetimeDefinition workspaceLifetimeDefinition, out IWorkspace workspace);
  }
}
