/*
 * Watches the file system change tracker for NuGet restore outputs and asks the interop to
 * resynchronize the .NET Core projects found above them. For each change event it starts a task
 * that walks every delta and collects the directories of changed restore files. The task then
 * searches the parent directories of each collected folder for projects. Only projects for which
 * IsDotNetCoreProject holds are sent, and no request is made when none are found.
 */
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Application.changes;
using JetBrains.ProjectModel;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel.ProjectsHost;
using JetBrains.ProjectModel.TargetFrameworkIds.Resources;
using JetBrains.Util;
using JetBrains.Util.Util;
using JetBrains.ProjectModel.ProjectsHost.SolutionHost;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using Platform.VisualStudio.Protocol.FrontToBack.ProjectModel;

namespace Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.LiveTracking
{
  [ProjectsHostComponent]
  public class ResyncSdkProjectsOnNugetChange
  {
    public ResyncSdkProjectsOnNugetChange(Lifetime lifetime,
                                          MelbeTraFileSystemChangeTracker melbeTraFileSystemChangeTracker, ISolution solution,
                                          IShellLocks locks, IProjectModelSynchronizerFromDiskFrontToBackInterop projectModelSynchronizerFromDiskFrontToBackInterop)
    {
      melbeTraFileSystemChangeTracker.Change.Advise(lifetime, change =>
      {
        // The task is bound to the component lifetime and created with TakeReadLock set, so the
        // solution lookups below run under a read lock. It is started on the task scheduler of the
        // shell locks.
        locks.Tasks.Create(lifetime, () =>
        {
          var changedNugetFolders = new JetHashSet<FileSystemPath>();
          change.VisitDeltasRecursively(delta =>
          {
            // `project.assets.json` - csproj restore
            // `.nuget.g.props`  - file with <Reference>`
            // `.nuget.g.targets` - encoded SourcePackagesInfo and projectAssetsFile
            var filename = delta.NewPath.Name;
            // Names are compared ignoring case: "project.assets.json" must match exactly, while
            // the other two are suffixes, so "App.csproj.nuget.g.props" matches.
            if (filename.Equals("project.assets.json", System.StringComparison.OrdinalIgnoreCase) ||
                filename.EndsWith(".nuget.g.props", System.StringComparison.OrdinalIgnoreCase) ||
                filename.EndsWith(".nuget.g.targets", System.StringComparison.OrdinalIgnoreCase))
              changedNugetFolders.Add(delta.NewPath.Directory);
          });
          
          if (changedNugetFolders.Any())
          {
            var projectsToReload = new JetHashSet<FileSystemPath>();
            foreach (var changedNugetFolder in changedNugetFolders)
            {
              // Every parent directory is searched, so projects at any level above the restore
              // folder are found. The hash set drops duplicates when folders share ancestors.
              foreach (var parentPath in changedNugetFolder.GetParentDirectories())
              {
                foreach (var project in solution.FindProjectItemsByLocation(parentPath).OfType<IProject>())
                {
                  if (project.IsDotNetCoreProject())
                    projectsToReload.Add(project.ProjectFileLocation);
                }
              }
            }

            if (projectsToReload.Any())
              projectModelSynchronizerFromDiskFrontToBackInterop.SynchronizeProjectsAsync("Probably updated nugets", projectsToReload);
          }
        }, null, TaskCreationOptions.None, new TaskJetProperties { TakeReadLock = true }).Start(locks.Tasks.Scheduler);
      });
    }
  }
}
