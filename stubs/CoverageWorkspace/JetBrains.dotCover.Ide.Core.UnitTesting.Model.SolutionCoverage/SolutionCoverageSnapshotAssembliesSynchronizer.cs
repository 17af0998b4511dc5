// Stand-in for the coverage tool's synchronizer of the solution coverage's snapshot with the assemblies that the solution
// builds: the projects' output assemblies, which the coverage engine loads into the snapshot after a build. The engine is
// not here, so only it would ask for them.
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.changes;
using JetBrains.Application.Threading;
using JetBrains.Lifetimes;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.ProjectModel.Properties.Managed;
using JetBrains.ProjectModel.Tasks;
using JetBrains.Util;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.ContinuousTesting.HostProvider;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.SolutionCoverage;

namespace JetBrains.dotCover.Ide.Core.UnitTesting.Model.SolutionCoverage
{
  public abstract class SolutionCoverageSnapshotAssembliesSynchronizer
  {
    protected SolutionCoverageSnapshotAssembliesSynchronizer(Lifetime lifetime, ILogger logger, ISolution solution,
      ISolutionBuilder solutionBuilder, IContinuousTestingFiltersProvider filtersProvider, ChangeManager changeManager,
      IUnitTestSessionRepository unitTestSessionRepository, ISolutionCoverageWorkspaceController workspaceController,
      ISolutionCoverageNotificationsSink solutionCoverageNotificationsSink, ISolutionCoverageThreading solutionCoverageThreading,
      ISolutionLoadTasksScheduler solutionLoadTasksScheduler, IShellLocks shellLocks)
    {
    }

    /// <summary>The output assembly of each project that is built (a library's .dll, else an .exe), in the output folder
    /// of its active configuration.</summary>
    protected virtual IReadOnlyCollection<FileSystemPath> GetProjectsOutputFiles(IEnumerable<IProject> projects) =>
      projects.SelectNotNull(project =>
      {
        var settings = project.ProjectProperties?.BuildSettings as ManagedProjectBuildSettings;
        var folder = project.GetOutputDirectory(null);
        if (settings?.OutputAssemblyName == null || folder.IsEmpty)
          return null;
        var extension = settings.OutputType == ProjectOutputType.LIBRARY ? ".dll" : ".exe";
        return folder.Combine(settings.OutputAssemblyName + extension);
      }).ToList();
  }
}
