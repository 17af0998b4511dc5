/*
 * Watches file system changes for NuGet restore outputs and asks for .NET Core projects above them
 * to be resynchronized from disk. Each change is handled in a new task that runs under a read lock
 * on the shell task scheduler, so the advise callback itself does no searching.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.changes;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Collections;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.ProjectsHost;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.LiveTracking
{
  [ProjectsHostComponent(Instantiation.DemandAnyThreadSafe)]
  public class ResyncSdkProjectsOnNugetChange
  {
    public ResyncSdkProjectsOnNugetChange(Lifetime lifetime,
      MelbeTraFileSystemChangeTracker melbeTraFileSystemChangeTracker,
      ISolution solution,
      IShellLocks locks,
      IProjectModelSynchronizerFromDiskFrontToBackInterop projectModelSynchronizerFromDiskFrontToBackInterop)
    {
      melbeTraFileSystemChangeTracker.Change.Advise(lifetime, change =>
      {
        locks.Tasks
          .Create(lifetime,
            () =>
            {
              var changedNugetFolders = new JetHashSet<VirtualFileSystemPath>();

              change.VisitDeltasRecursively(delta =>
              {
                var name = delta.NewPath.Name;
                // Matches project.assets.json exactly and files ending in .nuget.g.props or
                // .nuget.g.targets, all case-insensitively, and records the containing folder; the
                // hash set keeps each folder once.
                if (name.Equals("project.assets.json", StringComparison.OrdinalIgnoreCase) ||
                    name.EndsWith(".nuget.g.props", StringComparison.OrdinalIgnoreCase) ||
                    name.EndsWith(".nuget.g.targets", StringComparison.OrdinalIgnoreCase))
                  changedNugetFolders.Add(delta.NewPath.Directory);
              });

              if (changedNugetFolders.Any())
              {
                var projectsToReload = new JetHashSet<VirtualFileSystemPath>();

                foreach (var nugetFolder in changedNugetFolders)
                {
                  // Walks up from each restore-output folder. A change in
                  // App/obj/project.assets.json, for example, searches ancestors of App/obj such
                  // as App for a project.
                  foreach (var folder in nugetFolder.GetParentDirectories())
                  {
                    var projectItems = solution.FindProjectItemsByLocation(folder);
                    foreach (var projectItem in projectItems.OfType<IProject>())
                    {
                      // Only .NET Core projects are collected; the set avoids reloading a project
                      // twice when several of its files changed.
                      if (projectItem.IsDotNetCoreProject())
                        projectsToReload.Add(projectItem.ProjectFileLocation);
                    }
                  }
                }

                if (projectsToReload.Any())
                  projectModelSynchronizerFromDiskFrontToBackInterop.SynchronizeProjectsAsync("Probably updated nugets", projectsToReload.ToList());
              }

            }, null, TaskCreationOptions.None, TaskJetProperties.WithReadLock).Start(locks.Tasks.Scheduler);
      });
    }
  }

  /// <summary>
  /// Makes the components in this namespace require IProjectsHostLiveTrackingZone.
  /// </summary>
  [ZoneMarker]
  public class ZoneMarker : IRequire<IProjectsHostLiveTrackingZone>
  {
  }
}
