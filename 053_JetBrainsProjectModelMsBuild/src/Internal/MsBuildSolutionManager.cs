/*
 * Ties a solution instance's life to the MSBuild solution published by the host. When the host's
 * MsBuildSolution becomes non-null, a SolutionElement and SolutionInstance are built under the
 * reentrancy guard. The MSBuild solution is registered into the instance's component container, so
 * solution components can receive it, and the instance is then created under a read lock. An
 * action on that value's lifetime closes the same instance, also under a read lock, when the
 * lifetime terminates.
 */
using System.Collections.Generic;
using JetBrains.Application;
using JetBrains.Application.Catalogs;
using JetBrains.Application.changes;
using JetBrains.Application.Components;
using JetBrains.Application.Environment;
using JetBrains.Application.Environment.RunsProducts;
using JetBrains.Application.platforms;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Impl;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Tasks;
using JetBrains.Threading;

namespace JetBrains.ProjectModel.MsBuild.Internal
{
  [ShellComponent]
  internal class MsBuildSolutionManager : SolutionManagerBase
  {
    private readonly ChangeManager myChangeManager;
    private readonly PlatformManager myPlatformManager;

    public MsBuildSolutionManager(
      MsBuildSolutionHost solutionHost, IShellLocks locks,
      IEnumerable<IQuerySolutionCloseHandler> solutionCloseHandlers,
      ShellPartCatalogSet catalogSet, IComponentContainer componentContainer,
      ProductConfigurations productConfigurations, Lifetime lifetime,
      ISolutionLoadTasksScheduler scheduler,
      ProjectPropertiesFactory projectPropertiesFactory,
      ChangeManager changeManager, PlatformManager platformManager)
    :
      base(locks, catalogSet, componentContainer, productConfigurations, scheduler)
    {
      myChangeManager = changeManager;
      myPlatformManager = platformManager;

      solutionHost.MsBuildSolution.WhenNotNull(lifetime, (msBuildSolutionLifetime, msBuildSolution) =>
      {
        // Shared by the open and close lambdas, so closing acts on whatever instance the open step
        // last assigned.
        SolutionInstance solutionInstance = null;

        // ExecuteOrQueue may defer the open step. The close action asserts it runs under the same
        // guard, which keeps open and close serialized.
        Locks.ReentrancyGuard.ExecuteOrQueue("Init MelbeTra Solution", () =>
        {
          var solution = new SolutionElement(msBuildSolution.Location, this, myChangeManager, Locks, myPlatformManager);
          solutionInstance = new SolutionInstance(myCatalogSet, myComponentContainer, solution, myProductConfigurations);
          // Registration happens before CreateSolutionInstance, so the MSBuild solution is already
          // available to components created during that call.
          solutionInstance.InstanceComponentContainer.Register(msBuildSolution);
          // CreateSolutionInstance's return value replaces the local, and that returned instance
          // is the one later closed.
          using (Locks.UsingReadLock())
            solutionInstance = CreateSolutionInstance(solution, solutionInstance);
        });

        msBuildSolutionLifetime.AddAction(() =>
        {
          Locks.ReentrancyGuard.AssertGuarded();
          using (Locks.UsingReadLock())
            CloseSolutionInstance(solutionInstance);
        });
      });
    }

    public override bool IsRealSolutionOwner
    {
      get { return true; }
    }
  }
}
