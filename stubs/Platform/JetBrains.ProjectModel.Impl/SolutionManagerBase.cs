// Stand-in for the platform's solution manager: it creates a solution's instance, which composes the solution's
// components and then runs the solution's load tasks, and closes it; the solution that is open is CurrentSolution.
using JetBrains.Application.Catalogs;
using JetBrains.Application.Components;
using JetBrains.Application.Environment.RunsProducts;
using JetBrains.Application.Threading;
using JetBrains.ProjectModel.Tasks;

namespace JetBrains.ProjectModel.Impl
{
  public abstract class SolutionManagerBase
  {
    protected readonly ShellPartCatalogSet myCatalogSet;
    protected readonly IComponentContainer myComponentContainer;
    protected readonly ProductConfigurations myProductConfigurations;
    private readonly ISolutionLoadTasksScheduler myScheduler;

    protected SolutionManagerBase(IShellLocks locks, ShellPartCatalogSet catalogSet, IComponentContainer componentContainer,
      ProductConfigurations productConfigurations, ISolutionLoadTasksScheduler scheduler)
    {
      Locks = locks;
      myCatalogSet = catalogSet;
      myComponentContainer = componentContainer;
      myProductConfigurations = productConfigurations;
      myScheduler = scheduler;
    }

    public IShellLocks Locks { get; }

    /// <summary>Null while no solution is open.</summary>
    public ISolution CurrentSolution { get; private set; }

    public abstract bool IsRealSolutionOwner { get; }

    protected SolutionInstance CreateSolutionInstance(SolutionElement solution, SolutionInstance solutionInstance)
    {
      solutionInstance.Compose();
      CurrentSolution = solution;
      (myScheduler as SolutionLoadTasksScheduler)?.RunTasks();
      return solutionInstance;
    }

    protected void CloseSolutionInstance(SolutionInstance solutionInstance)
    {
      if (solutionInstance == null)
        return;
      if (CurrentSolution == solutionInstance.Solution)
        CurrentSolution = null;
      solutionInstance.Close();
    }
  }
}
