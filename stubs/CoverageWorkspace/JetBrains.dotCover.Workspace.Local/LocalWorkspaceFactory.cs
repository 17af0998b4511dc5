// Stand-in for the coverage workspace client's factory of workspaces that run in this process, within the shell's
// lifetime and chained to the shell's container; each stays in the registry of workspaces while it lives.
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.dotCover.ClientCore.Workspaces.Model.Interface;
using JetBrains.dotCover.Core.Workspaces.Model.Interface;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Workspace.Local
{
  [ShellComponent]
  public sealed class LocalWorkspaceFactory : IWorkspaceFactory
  {
    private readonly Lifetime myLifetime;
    private readonly IComponentContainer myShellContainer;
    private readonly IWorkspacesRegistry myWorkspacesRegistry;

    public LocalWorkspaceFactory(Lifetime lifetime, IComponentContainer shellContainer, IWorkspacesRegistry workspacesRegistry)
    {
      myLifetime = lifetime;
      myShellContainer = shellContainer;
      myWorkspacesRegistry = workspacesRegistry;
    }

    public bool CreateWorkspace(IEnumerable<object> contextComponents, out LifetimeDefinition workspaceLifetimeDefinition, out IWorkspace workspace)
    {
      workspaceLifetimeDefinition = Lifetime.Define(myLifetime);
      workspace = new LocalWorkspace(workspaceLifetimeDefinition.Lifetime, myShellContainer, contextComponents);
      myWorkspacesRegistry.RegisterWorkspace(workspaceLifetimeDefinition.Lifetime, workspace);
      return true;
    }
  }
}
