// Stand-in for the coverage tool's controller of the workspace that holds the solution's coverage: it binds to a
// workspace that a factory makes, and runs code with the workspace it is bound to.
using System;
using System.Threading.Tasks;
using JetBrains.Lifetimes;
using JetBrains.dotCover.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.Workspace;

namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.SolutionCoverage
{
  public interface ISolutionCoverageWorkspaceController
  {
    /// <summary>Done when the controller is bound to the workspace that the factory made.</summary>
    Task BindToWorkspaceAsync<TWorkspace>(IWorkspaceFactory<TWorkspace> workspaceFactory) where TWorkspace : class, IWorkspace;

    /// <summary>Calls the action with each workspace bound from now on and its lifetime, while the lifetime lasts.</summary>
    void AdviseBoundToWorkspace(Lifetime lifetime, Action<IWorkspace, Lifetime> action);

    /// <summary>Runs the action with the workspace bound and its lifetime, when one of the type is bound; tells whether it ran.</summary>
    bool TryExecuteWithWorkspace<TWorkspace>(Action<TWorkspace, Lifetime> action) where TWorkspace : class, IWorkspace;
  }
}
