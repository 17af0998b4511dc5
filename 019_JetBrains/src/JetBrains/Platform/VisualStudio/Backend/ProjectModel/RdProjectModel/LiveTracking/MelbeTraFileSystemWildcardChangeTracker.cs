/*
 * Watches the file system for wildcard-related changes and asks the frontend-to-backend
 * synchronizer to reload affected projects from disk. It finds projects through the backend
 * project model locator and drops some tilde and TMP file names before they count as changes. It
 * also keeps the base class's projects host container in step with the disk descriptor builder's
 * loader arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application.Components;
using JetBrains.Application.FileSystemTracker;
using JetBrains.Application.Infra;
using JetBrains.Application.Parts;
using JetBrains.Application.ProjectModel;
using JetBrains.Application.SynchronizationPoint;
using JetBrains.Application.Threading;
using JetBrains.Collections;
using JetBrains.Collections.Viewable;
using JetBrains.DataFlow;
using JetBrains.DocumentManagers.LiveTracking;
using JetBrains.DocumentManagers.Transactions;
using JetBrains.Lifetimes;
using JetBrains.Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.ProjectsHost;
using JetBrains.ProjectModel.ProjectsHost.Impl;
using JetBrains.ProjectModel.Search;
using JetBrains.Util;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.LiveTracking
{
  // MelbeTra disable once ClassWithVirtualMembersNeverInherited.Global
  [SolutionComponent(Instantiation.DemandAnyThreadSafe)]
  public class MelbeTraFileSystemWildcardChangeTracker : FileSystemWildcardChangeTracker
  {
    [NotNull] private readonly Lifetime myLifetime;
    [NotNull] private readonly ISolution mySolution;
    [NotNull] private readonly IBackendProjectModelLocator myProjectModelLocator;
    [NotNull] private readonly IProjectModelSynchronizerFromDiskFrontToBackInterop myProjectModelSynchronizerFromDisk;

    public MelbeTraFileSystemWildcardChangeTracker(
      [NotNull] Lifetime lifetime,
      [NotNull] ISolution solution,
      [NotNull] ILogger logger,
      [NotNull] IFileSystemTracker fileSystemTracker,
      [NotNull] IProjectModelEditorOperations projectModelEditorOperations,
      [NotNull] IProjectModelDescriptorBuilderFromDisk projectModelDescriptorBuilderFromDisk,
      [NotNull] IBackendProjectModelLocator projectModelLocator,
      [NotNull] IProjectModelSynchronizerFromDiskFrontToBackInterop projectModelSynchronizerFromDisk,
      [NotNull] SynchronizationPoints synchronizationPoints)
      : base(lifetime, solution, logger, fileSystemTracker, projectModelEditorOperations, synchronizationPoints)
    {
      myLifetime = lifetime;
      mySolution = solution;
      myProjectModelLocator = projectModelLocator;
      myProjectModelSynchronizerFromDisk = projectModelSynchronizerFromDisk;

      // For the component lifetime, each loader argument value is mapped to its
      // ProjectsHostContainer, or to null when the argument is null, and flows into the base's
      // ProjectsHostContainer.
      projectModelDescriptorBuilderFromDisk.SolutionLoaderArgs.FlowInto(lifetime, ProjectsHostContainer,
        it => it?.ProjectsHostContainer);
    }

    protected override void OnProjectMarksToReloadOnSubtreeChanged(ICollection<IProjectMark> projectMarks)
    {
      // The project lookup needs the solution read lock, so it runs now or is queued, tied to the
      // component lifetime.
      mySolution.Locks.ExecuteOrQueueReadLockEx(myLifetime, "On ProjectMarksToReloadOnSubtreeChanged", () =>
      {
        // Marks whose project can't be found, or whose project file location is empty, are skipped
        // silently.
        var projects = from projectMark in projectMarks
          let project = TryFindProject(projectMark)
          where project != null
          let path = (VirtualFileSystemPath) project.ProjectFileLocation
          where !path.IsNullOrEmpty()
          select path;

        var projectFiles = projects.ToList();
        // Skips the synchronizer call when no project file path survived the filter.
        if (CollectionUtil.Any(projectFiles))
          myProjectModelSynchronizerFromDisk.SynchronizeProjectsAsync("Massive file system change", projectFiles);
      });
    }

    protected override IProject TryFindProject(IProjectMark projectMark)
    {
      // Converts the mark into a search descriptor so that the backend locator resolves the
      // project.
      var projectSearchDescriptor = projectMark.ToProjectSearchDescriptor();
      return myProjectModelLocator.TryFindProject(projectSearchDescriptor);
    }

    protected override bool IgnorePathEvent(VirtualFileSystemPath path)
    {
      // Ignores names whose extension is exactly four characters and ends in a tilde, such as
      // "file.abc~".
      if (path.ExtensionNoDot.Length == 4 && path.ExtensionNoDot.EndsWith("~"))
        return true;

      // The comparison is case-sensitive, so a lower-case "tmp" falls through to false.
      if (path.ExtensionNoDot == "TMP")
      {
        // ~RF57B5.TMP
        // <digits>.TMP
        var tildaPos = path.NameWithoutExtension.IndexOf('~');
        var dotPos = path.NameWithoutExtension.IndexOf('.');
        // Returns true only when the name without extension has a dot before a tilde and neither
        // comes first. For "a.b~c.TMP", the name part "a.b~c" gives dot 1 and tilde 3, so the path
        // is ignored.
        return tildaPos > 0 && dotPos > 0 && dotPos < tildaPos;
      }

      return false;
    }
  }
}
