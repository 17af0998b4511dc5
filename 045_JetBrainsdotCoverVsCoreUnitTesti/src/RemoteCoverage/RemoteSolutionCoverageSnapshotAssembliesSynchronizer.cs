/*
 * Extends the base snapshot assemblies synchronizer so that, when the bound coverage workspace
 * holds a remote server facade, the project output files are swapped for copies uploaded to that
 * server. It takes the facade from the workspace context and uploads every .dll and .pdb from each
 * output directory, once per remote storage. It records where each local file landed on the
 * server, then returns the remote paths in the base list's order. With no facade the base list
 * comes back unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application.changes;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.ContinuousTesting.HostProvider;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.Interface.SolutionCoverage;
using JetBrains.dotCover.Ide.Core.UnitTesting.Model.SolutionCoverage;
using JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage.ServerFacade;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Features.SolutionBuilders;
using JetBrains.ProjectModel.Tasks;
using JetBrains.MelbeTra.UnitTestFramework;
using JetBrains.Util;

namespace JetBrains.dotCover.Vs.Core.UnitTesting.Model.RemoteCoverage
{
  [SolutionComponent]
  internal class RemoteSolutionCoverageSnapshotAssembliesSynchronizer : SolutionCoverageSnapshotAssembliesSynchronizer
  {
    private readonly ISolutionCoverageWorkspaceController myWorkspaceController;
    private readonly IRemoteFileStoragesManager myRemoteFileStoragesManager;

    public RemoteSolutionCoverageSnapshotAssembliesSynchronizer(
      Lifetime lifetime,
      ILogger logger,
      ISolution solution,
      ISolutionBuilder solutionBuilder,
      IContinuousTestingFiltersProvider filtersProvider,
      ChangeManager changeManager,
      IUnitTestSessionRepository unitTestSessionRepository,
      ISolutionCoverageWorkspaceController workspaceController,
      ISolutionCoverageNotificationsSink solutionCoverageNotificationsSink,
      ISolutionCoverageThreading solutionCoverageThreading,
      ISolutionLoadTasksScheduler solutionLoadTasksScheduler,
      IRemoteFileStoragesManager remoteFileStoragesManager, IShellLocks shellLocks)
      : base(lifetime, logger, solution, solutionBuilder, filtersProvider, changeManager, unitTestSessionRepository, workspaceController, solutionCoverageNotificationsSink, solutionCoverageThreading, solutionLoadTasksScheduler, shellLocks)
    {
      myWorkspaceController = workspaceController;
      myRemoteFileStoragesManager = remoteFileStoragesManager;
    }

    protected override IReadOnlyCollection<FileSystemPath> GetProjectsOutputFiles(IEnumerable<IProject> projects)
    {
      var filePaths = base.GetProjectsOutputFiles(projects);

      // The facade stays null if no workspace is bound or its context holds no facade.
      IRemoteCoverageServerFacade serverFacade = null;

      myWorkspaceController.TryExecuteWithWorkspace<dotCover.Workspace.IWorkspace>((workspace, workspaceLifetime) =>
      {
        var workspaceContext = workspace.WorkspaceContainer.GetComponent<dotCover.Core.Workspaces.Model.Interface.IWorkspaceContext>();
        workspaceContext.TryGetValue(out serverFacade);
      });

      if (serverFacade == null)
        return filePaths;

      // Tracks storage IDs already handled, so two outputs in one directory, or directories that
      // map to the same storage, upload only once.
      var remoteStoragesCreated = new JetHashSet<string>();
      var localToRemoteFiles = new Dictionary<FileSystemPath, FileSystemPath>();

      foreach (var filePath in filePaths)
      {
        var directory = filePath.Directory;
        var remoteStorageId = myRemoteFileStoragesManager.GetRemoteFileStorageIdForLocalDirectory(directory);

        if (remoteStoragesCreated.Contains(remoteStorageId))
          continue;

        remoteStoragesCreated.Add(remoteStorageId);

        // The upload takes every .dll and .pdb in the directory, including files that are not
        // project outputs.
        foreach (var localFile in directory.GetChildFiles("*.dll").Concat(directory.GetChildFiles("*.pdb")))
        {
          // ExecuteIfNotTerminated returns false once the server's synchronized lifetime has
          // ended, and the check below then aborts with an exception.
          var syncOperationStarted = serverFacade.SynchronizedLifetime.ExecuteIfNotTerminated(() =>
          {
            string remoteFilePath;
            // A failed upload throws and aborts the whole method, so no partial list is returned.
            if (!serverFacade.TryUploadFileToStorage(remoteStorageId, localFile.FullPath, localFile.FileModificationTimeUtc, localFile.Name, out remoteFilePath))
              throw new ApplicationException("Failed to upload files to remote server");

            localToRemoteFiles[localFile] = FileSystemPath.TryParse(remoteFilePath);
          });

          if (!syncOperationStarted)
            throw new ApplicationException("Remote Coverage Server is unavailable");
        }
      }

      // Outputs with no uploaded copy, such as an .exe, which the .dll and .pdb filter skips, map
      // to null and are dropped.
      return filePaths.SelectNotNull(f => localToRemoteFiles.GetValueSafe(f)).ToList();
    }
  }
}
