/*
 * Lists the files to copy to a remote coverage server for a unit test run, pairing each local file
 * with its path relative to the remote root. Start directories are either the custom start
 * directory from the settings or the output directories of the projects in the run. Every file
 * under each start directory is yielded, followed by every file of the configured deployment
 * items. GetFilesToDeploy is an iterator, so directories are read only as the caller enumerates.
 */
namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using JetBrains.Annotations;
  using JetBrains.Application.Settings;
  using JetBrains.Application.Threading;
  using JetBrains.dotCover.Vs.Core.UnitTesting.Model.Interface.RemoteCoverage;
  using JetBrains.ProjectModel;
  using JetBrains.ProjectModel.DataContext;
  using JetBrains.MelbeTra.UnitTestFramework;
  using JetBrains.MelbeTra.UnitTestFramework.Launch;
  using JetBrains.Util;

  [SolutionComponent]
  internal class RemoteCoverageServerDeploymentManager : IRemoteCoverageServerDeploymentManager
  {
    [NotNull] private readonly IContextBoundSettingsStore mySolutionBoundSettingsStore;
    [NotNull] private readonly IRemoteCoverageSettingsProvider myRemoteCoverageSettingsProvider;
    [NotNull] private readonly IShellLocks myShellLocks;

    public RemoteCoverageServerDeploymentManager([NotNull] ISolution solution, [NotNull] ISettingsStore settingsStore, [NotNull] IRemoteCoverageSettingsProvider remoteCoverageSettingsProvider, [NotNull] IShellLocks shellLocks)
    {
      if (solution == null)
        throw new ArgumentNullException(nameof(solution));
      if (settingsStore == null)
        throw new ArgumentNullException(nameof(settingsStore));
      myRemoteCoverageSettingsProvider = remoteCoverageSettingsProvider ?? throw new ArgumentNullException(nameof(remoteCoverageSettingsProvider));
      myShellLocks = shellLocks ?? throw new ArgumentNullException(nameof(shellLocks));

      // A transient binding to the solution's context, used only to read the unit testing
      // start-directory settings.
      mySolutionBoundSettingsStore = settingsStore.BindToContextTransient(ContextRange.Smart(solution.ToDataContext()));
    }

    public IEnumerable<Tuple<FileSystemPath, RelativePath>> GetFilesToDeploy([NotNull] IUnitTestRun run)
    {
      var startDirectories = GetStartDirectories(run);

      // Materialized once because it is walked again for every start directory; with two start
      // directories, each deployment file is yielded twice.
      var deploymentItems = myRemoteCoverageSettingsProvider.DeploymentItems.Distinct().AsList();

      foreach (var startDirectory in startDirectories)
      {
        var filePaths = startDirectory.GetChildFiles("*", PathSearchFlags.RecurseIntoSubdirectories);
        foreach (var filePath in filePaths)
          yield return Tuple.Create(filePath, filePath.MakeRelativeTo(startDirectory));

        foreach (var deploymentItem in deploymentItems)
        {
          var deploymentFilesPaths = deploymentItem.SourceDirectoryPath.GetChildFiles("*", PathSearchFlags.RecurseIntoSubdirectories);
          // A null remote directory puts the files at the remote root; otherwise each file keeps
          // its path under the source directory, prefixed by this directory.
          var childDirectoryPath = deploymentItem.RemoteStorageDirectoryPath ?? RelativePath.Empty;
          foreach (var deploymentFilePath in deploymentFilesPaths)
            yield return Tuple.Create(deploymentFilePath, childDirectoryPath / deploymentFilePath.MakeRelativeTo(deploymentItem.SourceDirectoryPath));
        }
      }
    }

    [NotNull]
    private IEnumerable<FileSystemPath> GetStartDirectories([NotNull] IUnitTestRun run)
    {
      var result = new List<FileSystemPath>();

      // A custom start directory replaces the project output directories. If it is empty or does
      // not parse, there are no start directories, and so no files at all, deployment items
      // included.
      if (mySolutionBoundSettingsStore.GetValue((UnitTestingSettings key) => key.UseCustomStartDirectory))
      {
        var customStartDirectory = FileSystemPath.TryParse(mySolutionBoundSettingsStore.GetValue((UnitTestingSettings key) => key.CustomStartDirectory));
        if (!customStartDirectory.IsEmpty)
          result.Add(customStartDirectory);

        return result;
      }

      // FillFunc is run through the reentrancy guard when possible and is called directly
      // otherwise; either way it fills the same result list.
      if (!myShellLocks.ReentrancyGuard.TryExecute("GetStartDirectoriesForRun", FillFunc))
        FillFunc();

      return result;

      void FillFunc()
      {
        // NB: ShellLocks: declaring a read lock, will be released in the end of method
        using (myShellLocks.UsingReadLock())
        {
          var processedProjects = new HashSet<IProject>();

          foreach (var unitTestElement in run.Elements)
          {
            // Each project is visited once. Only the target framework of its first element in the
            // run decides its output directory.
            if (processedProjects.Contains(unitTestElement.Id.Project))
              continue;

            processedProjects.Add(unitTestElement.Id.Project);

            var outputDirectory = unitTestElement.Id.Project.GetOutputDirectory(unitTestElement.Id.TargetFrameworkId);
            // Empty output directories are skipped, and projects that share an output directory
            // add it only once.
            if (!outputDirectory.IsEmpty && !result.Contains(outputDirectory))
              result.Add(outputDirectory);
          }
        }
      }
    }
  }
}
