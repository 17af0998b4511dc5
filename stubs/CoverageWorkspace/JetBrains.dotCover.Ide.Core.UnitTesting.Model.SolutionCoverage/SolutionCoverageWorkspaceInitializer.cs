// Stand-in for the coverage tool's initializer of the solution's coverage: once the solution's components are made, it
// binds the solution coverage's controller to a workspace on this machine whenever a local workspace is allowed.
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Util;
using JetBrains.dotCover.Core.Workspaces.Model.Interface;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.SolutionCoverage;

namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.SolutionCoverage
{
  public abstract class SolutionCoverageWorkspaceInitializer
  {
    protected SolutionCoverageWorkspaceInitializer(Lifetime lifetime, ISolutionCoverageWorkspaceController solutionCoverageWorkspaceController,
      ILocalWorkspaceFactory localWorkspaceFactory, ISolutionCoverageNotificationsSink solutionCoverageNotificationsSink,
      ISolutionCoverageDataLocationProvider solutionCoverageDataLocationProvider, IThreading threading, ILogger logger)
    {
      // Whether a local workspace is allowed is the derived class's, known once it is made.
      threading.Queue(lifetime, "SolutionCoverageWorkspaceInitializer", () =>
        LocalWorkspaceAllowed.WhenTrue(lifetime, _ => solutionCoverageWorkspaceController.BindToWorkspaceAsync(localWorkspaceFactory)));
    }

    protected abstract IProperty<bool> LocalWorkspaceAllowed { get; }
  }
}
