/*
 * Receives project-model requests from the Visual Studio frontend and applies them to the backend
 * solution: it creates or updates projects, edits references, forwards renames, removals and
 * moves, prunes projects the frontend no longer reports, and applies C++ debugger properties. Many
 * requests become (descriptor, UpdateFlags) pairs that FireUpdateProjectsAsync queues onto the
 * shell task queue, where the UpdateProjects signal is fired with them. Lookups run under read
 * locks, and model changes run under write locks or a batch change cookie. The constructor also
 * queues a solution-load task that, at the Done stage, re-updates WinJS projects whose only
 * content is the project file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.Application.Progress;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Collections;
using JetBrains.Collections.Viewable;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;
using JetBrains.Platform.VisualStudio.Protocol.Backend.SinceVs14;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Interop;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Properties.Common;
using JetBrains.ProjectModel.Properties.VCXProj;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.Tasks;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;
using JetBrains.ProjectModel.Transaction;
using JetBrains.ProjectModel.Update;
using JetBrains.Rd.Reflection;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.Dotnet.TargetFrameworkIds;
using JetBrains.Util.Logging;
using JetBrains.Util.Special;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel
{
  // MelbeTra disable RS0030

  [SolutionInstanceComponent(Instantiation.ContainerAsyncPrimaryThread)]
  [RdExt]
  // MelbeTra disable once InconsistentNaming
  internal class VisualStudioToBackendInterop : RdExtReflectionBindableBase, IVisualStudioToBackendInterop
  {
    /// <summary>
    /// Bounds the queued shell work and the main-thread yield; work queued with it belongs to this
    /// component's lifetime.
    /// </summary>
    private readonly Lifetime myLifetime;
    private readonly ILogger myLogger;
    private readonly IShellLocks myShellLocks;
    private readonly ISolution mySolution;
    private readonly IProjectModelUpdater myProjectModelUpdater;
    private readonly IFrontendChangeHandler myFrontendChangeHandler;
    private readonly IBackendProjectModelLocator myBackendProjectModelLocator;
    private readonly IProjectModelDescriptorBuilderFromDisk myDescriptorBuilderFromDisk;

    public VisualStudioToBackendInterop(
      Lifetime lifetime,
      ILogger logger,
      IShellLocks shellLocks,
      ISolution solution,
      ISolutionLoadTasksScheduler scheduler,
      IProjectModelUpdater projectModelUpdater,
      IFrontendChangeHandler frontendChangeHandler,
      IBackendProjectModelLocator backendProjectModelLocator,
      IProjectModelDescriptorBuilderFromDisk descriptorBuilderFromDisk,
      RdShell rdshell)
    {
      myLifetime = lifetime;
      myLogger = logger;
      myShellLocks = shellLocks;
      mySolution = solution;
      myProjectModelUpdater = projectModelUpdater;
      myFrontendChangeHandler = frontendChangeHandler;
      myBackendProjectModelLocator = backendProjectModelLocator;
      myDescriptorBuilderFromDisk = descriptorBuilderFromDisk;
      
      // Runs at the Done stage of solution loading and catches WinJS projects that loaded without
      // any content items.
      scheduler.EnqueueTask(new SolutionLoadTask(GetType(), @"Update Projects on Final Synchronization",
        SolutionLoadTaskKinds.Done, () =>
        {
          // The async body is started without being awaited here, so the load task itself returns
          // at once.
          Logger.CatchAsyncNoAwait(async () =>
          {
            // Every matching project gets the same fixed flag value, written as a raw integer cast
            // to UpdateFlags.
            var projects = mySolution.GetAllProjects()
              .Where(IsWinJsProjectWithoutContent)
              .ToDictionary(p => p.ToProjectSearchDescriptor(), p => (UpdateFlags) 258);
            // With no matching projects, no barrier is set and nothing is fired.
            if (projects.Count > 0)
            {
              // The using block wraps the awaited fire, so the barrier on the next Done-kind tasks
              // is disposed only after FireUpdateProjectsAsync completes.
              using (scheduler.SetTasksBarrierOnNextKind(GetType(), SolutionLoadTaskKinds.Done,
                @"Wait to Fix WinJs projects"))
                await FireUpdateProjectsAsync(projects);
            }
          });
        }));

      // Binding happens last, after every field and the load task are in place.
      rdshell.InitBind(this, lifetime);
    }

    /// <summary>
    /// Returns the search descriptor of the created or updated project. When a .NET Core project's
    /// target framework set changes, it also schedules a follow-up folder update for the same
    /// descriptor.
    /// </summary>
    public async Task<IProjectSearchDescriptor> UpdateOrCreateProjectAsync(IProjectDescriptor projectDescriptor,
      UpdateFlags flags)
    {
      IReadOnlyList<TargetFrameworkId> oldTargetFrameworks = null;

      // Old frameworks are captured only when files and folders are not being synchronized, so a
      // SynchronizeFilesAndFolders update never triggers the framework comparison below.
      if (!flags.HasFlag(UpdateFlags.SynchronizeFilesAndFolders))
      {
        myShellLocks.ExecuteWithReadLock(() =>
        {
          var existingProject = myBackendProjectModelLocator.TryFindProject(
            projectDescriptor.ToProjectSearchDescriptor(),
            ProjectSearchPreferences.None);
          if (existingProject != null)
            oldTargetFrameworks = existingProject.TargetFrameworkIds;
        });
      }

      // If no existing project was found above, oldTargetFrameworks stays null and the comparison
      // is skipped.
      var project = await myProjectModelUpdater.UpdateOrCreateProjectAsync(projectDescriptor, flags);

      // Switches to the main thread before reading the updated project's frameworks and queueing
      // follow-up work.
      if (!myShellLocks.IsOnMainThreadGuarded())
        await myShellLocks.Tasks.YieldTo(myLifetime);
      
      if (oldTargetFrameworks != null && project.IsDotNetCoreProject())
      {
        var newTargetFrameworks = project.TargetFrameworkIds;
        // The sets differ if the counts differ or an old id is missing from the new list. For
        // example, old {net6.0, net7.0} and new {net6.0, net8.0} have equal counts, but net7.0 is
        // missing, so a change is detected.
        if (oldTargetFrameworks.Count != newTargetFrameworks.Count
            || oldTargetFrameworks.Any(id => !newTargetFrameworks.Contains(id)))
        {
          // Queued rather than run inline. The Folderschange reason makes UpdateProjectsAsync add
          // FinalSynchronization and SynchronizeFilesAndFolders, and its task is not awaited.
          myShellLocks.Queue(myLifetime, $@"{GetType().Name}.ScheduleOnTargetFrameworkChange", () =>
          {
            UpdateProjectsAsync(new[] {projectDescriptor}, ProjectUpdateReason.Folderschange).NoAwait();
          });
        }
      }

      return project.ToProjectSearchDescriptor();
    }

    public Task UpdateProjectReferencesAsync(
      IList<Pair<IProjectSearchDescriptor, IList<Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>>>
        descriptors, bool notifyChangeManager)
    {
      return myProjectModelUpdater.UpdateProjectReferencesAsync(descriptors, notifyChangeManager);
    }

    /// <summary>
    /// Does nothing if the owner project or the module reference cannot be found. It returns a
    /// completed task either way, so the caller cannot tell whether anything was added.
    /// </summary>
    public Task AddReferenceAsync([NotNull] ISolutionConfigurationAndPlatform solutionConfigurationAndPlatform,
      [NotNull] IProjectToModuleReferenceSearchDescriptor referenceSearchDescriptor)
    {
      myDescriptorBuilderFromDisk.TryExecuteWithProjectHostAndMark(referenceSearchDescriptor.OwnerProject,
        solutionConfigurationAndPlatform, (host, mark) =>
        {
          var project = myBackendProjectModelLocator.TryFindProject(referenceSearchDescriptor.OwnerProject);
          var reference = project?.TryFindModuleReference(referenceSearchDescriptor);
          if (reference != null)
            host.AddReference(mark, reference);
        });
      return Task.CompletedTask;
    }

    /// <summary>
    /// The reference is resolved before any host work. A missing reference is only traced, and the
    /// method still completes normally.
    /// </summary>
    public Task RemoveReferenceAsync([NotNull] ISolutionConfigurationAndPlatform solutionConfigurationAndPlatform,
      [NotNull] IProjectToModuleReferenceSearchDescriptor referenceDescriptor)
    {
      var reference = myProjectModelUpdater.FindProjectReference(referenceDescriptor.OwnerProject,
        referenceDescriptor.Reference);
      if (reference == null)
      {
        myLogger.Trace(@"Reference not found {0}", referenceDescriptor);
        return Task.CompletedTask;
      }

      myDescriptorBuilderFromDisk.TryExecuteWithProjectHostAndMark(referenceDescriptor.OwnerProject,
        solutionConfigurationAndPlatform,
        (host, mark) => { host.RemoveReference(mark, reference); });

      return Task.CompletedTask;
    }

    /// <summary>
    /// This and the next four methods forward unchanged to the frontend change handler and return
    /// its task.
    /// </summary>
    public Task<IList<RenameRequest>> HandleRenameAsync(IList<RenameRequest> renames)
    {
      return myFrontendChangeHandler.HandleRenameAsync(renames);
    }

    public Task HandleRemoveProjectAsync(IProjectSearchDescriptor projectSearchDescriptor)
    {
      return myFrontendChangeHandler.HandleRemoveProjectAsync(projectSearchDescriptor);
    }

    public Task HandleRemoveAsync(IList<IProjectFileOrFolderSearchDescriptor> removes)
    {
      return myFrontendChangeHandler.HandleRemoveAsync(removes);
    }

    public Task HandleMoveProjectAsync(IProjectSearchDescriptor projectSearchDescriptor,
      [CanBeNull] IProjectSearchDescriptor parentSearchDescriptor)
    {
      return myFrontendChangeHandler.HandleMoveProjectAsync(projectSearchDescriptor, parentSearchDescriptor);
    }

    public Task UpdateProjectFilePropertiesAsync(
      List<Tuple<IProjectSearchDescriptor, VirtualFileSystemPath, IProjectFileProperties>> fileProperties)
    {
      return myFrontendChangeHandler.HandleUpdateProjectFilePropertiesAsync(fileProperties);
    }

    /// <summary>
    /// Builds flags per project: each found, opened project starts with UpdateFileNames. Projects
    /// that are missing or not opened are dropped without notice.
    /// </summary>
    public Task UpdateProjectsAsync(IEnumerable<IProjectSearchDescriptor> projectSearchDescriptors,
      ProjectUpdateReason updateReason)
    {
      using (myShellLocks.UsingReadLock(myShellLocks.ContentModelLocks))
      {
        var projects = new List<KeyValuePair<IProjectSearchDescriptor, UpdateFlags>>();

        foreach (var projectSearchDescriptor in projectSearchDescriptors)
        {
          var project = myBackendProjectModelLocator.TryFindProject(projectSearchDescriptor);
          if (project != null && project.IsOpened)
          {
            var updateFlags = UpdateFlags.UpdateFileNames;

            // Projectfilechange adds FinalSynchronization only for empty WinJS projects, and
            // VcxCompilationAssemblyPropertyModified adds it only for VCX projects. Folderschange
            // always adds it together with SynchronizeFilesAndFolders, giving
            // UpdateFileNames|FinalSynchronization|SynchronizeFilesAndFolders. Any other reason
            // leaves just UpdateFileNames.
            switch (updateReason)
            {
              case ProjectUpdateReason.Projectfilechange:
                if (IsWinJsProjectWithoutContent(project))
                  updateFlags |= UpdateFlags.FinalSynchronization;
                break;
              case ProjectUpdateReason.VcxCompilationAssemblyPropertyModified:
                if (project.IsVCXProject())
                  updateFlags |= UpdateFlags.FinalSynchronization;
                break;
              case ProjectUpdateReason.Folderschange:
                updateFlags |= UpdateFlags.FinalSynchronization | UpdateFlags.SynchronizeFilesAndFolders;
                break;
            }

            projects.Add(
              new KeyValuePair<IProjectSearchDescriptor, UpdateFlags>(projectSearchDescriptor, updateFlags));
          }
        }

        // Avoids firing the signal with an empty batch.
        if (projects.IsEmpty())
          return Task.CompletedTask;

        return FireUpdateProjectsAsync(projects);
      }
    }
    
    /// <summary>
    /// Requests a full refresh of every project except the misc-files and solution projects. The
    /// dictionary is built under a read lock, and the fire is awaited after the lock is released.
    /// </summary>
    public async Task FireUpdateAllProjectsAsync()
    {
      var projects = myShellLocks.UsingReadLock(() => mySolution.GetAllProjects()
        .Where(project => !project.IsMiscFilesProject() && !project.IsSolutionProject())
        .ToDictionary(p => p.ToProjectSearchDescriptor(),
          p => UpdateFlags.UpdateFileNames | UpdateFlags.FinalSynchronization));

      await FireUpdateProjectsAsync(projects);
    }

    /// <summary>
    /// Reconciles the backend with the frontend's project list. Backend projects not named by any
    /// descriptor are removed, and descriptors with no backend project are returned as missing. For
    /// example, if the backend has A, B and C and the frontend sends A and D, then B and C are
    /// removed and D is returned.
    /// </summary>
    public Task<IEnumerable<IProjectSearchDescriptor>>
      RemoveRedundantProjects(IEnumerable<IProjectSearchDescriptor> existingDescriptors)
    {
      myLogger.Trace(@"RemoveRedundantProjects");

      using (myShellLocks.UsingReadLock())
      {
        var missing = new List<IProjectSearchDescriptor>();
        // Misc-files projects, projects of kind INVALID and SDK modules are never candidates for
        // removal.
        var leftovers = new JetHashSet<IProject>(mySolution.GetAllProjects().Where(project =>
        {
          if (project.IsMiscFilesProject() || project.ProjectProperties.ProjectKind == ProjectKind.INVALID)
            return false;
          if (project is ISdkModule)
            return false; // never remove SDK nodes, in fact they're not projects
          return true;
        }));

        foreach (var descriptor in existingDescriptors)
        {
          var project = myBackendProjectModelLocator.TryFindProject(descriptor);
          if (project == null)
          {
            missing.Add(descriptor);
            continue;
          }

          leftovers.Remove(project);
        }

        myLogger.Trace(@"Removing projects: {0}",
          leftovers.Select(project => project.Name).QuoteListIfNeeded());

        // remove redundant projects
        if (leftovers.Any())
        {
          // All removals happen in one batch under a write lock. Projects already invalid by then
          // are skipped.
          using (myShellLocks.UsingWriteLock())
          using (new ProjectModelBatchChangeCookie(mySolution, SimpleTaskExecutor.Instance))
          {
            foreach (var project in leftovers)
            {
              if (project.IsValid())
              {
                myLogger.Trace(@"Remove redundant project: {0}", project.Name);
                project.DoRemove();
              }
            }
          }
        }

        myLogger.Trace(@"Missing projects: {0}", missing.QuoteListIfNeeded());

        return Task.FromResult<IEnumerable<IProjectSearchDescriptor>>(missing);
      }
    }

    /// <summary>
    /// Each firing carries the descriptor and flag pairs queued by FireUpdateProjectsAsync.
    /// </summary>
    public ISignal<IEnumerable<KeyValuePair<IProjectSearchDescriptor, UpdateFlags>>> UpdateProjects
    {
      get;
    }

    /// <summary>
    /// Applies frontend debugger settings to the backend C++ configuration. It traces and returns
    /// early when the project is missing, its properties are not VCX, or the chosen configuration
    /// is not a VCX configuration.
    /// </summary>
    public Task UpdateVcxDebuggerPropertiesAsync(IProjectSearchDescriptor projectSearchDescriptor,
      VcxDebuggerProperties debuggerProperties)
    {
      using (myShellLocks.UsingReadLock(myShellLocks.ContentModelLocks))
      {
        myLogger.Trace(@"UpdateVcxDebuggerPropertiesAsync for {0}", projectSearchDescriptor);

        var project = myBackendProjectModelLocator.TryFindProject(projectSearchDescriptor);
        if (project == null)
        {
          myLogger.Trace(@"Project not found");
          return Task.CompletedTask;
        }

        var properties = project.ProjectProperties as VCXProjectProperties;
        if (properties == null)
        {
          myLogger.Trace(@"Properties must be C++ but was {0}", project.ProjectProperties.GetType().Name);
          return Task.CompletedTask;
        }


        // The active configuration is looked up for whichever target framework
        // GetRandomTargetFrameworkId returns.
        var configuration = properties.ActiveConfigurations.TryGetConfiguration(project.GetRandomTargetFrameworkId())
          as VCXProjectConfiguration;

        if (configuration == null)
        {
          myLogger.Trace(@"Configuration must be C++");
          return Task.CompletedTask;
        }


        // Writes only when the exported properties differ, so identical input takes no write lock
        // and changes nothing.
        if (!configuration.ExportDebuggerProperties().Equals(debuggerProperties))
        {
          myShellLocks.ExecuteWithWriteLock(() =>
          {
            configuration.ImportDebuggerProperties(debuggerProperties);
          });
        }
      }

      return Task.CompletedTask;
    }
    
    /// <summary>
    /// Applies the flag only when the project is found. An unknown descriptor is ignored without a
    /// trace.
    /// </summary>
    public Task SetIsRoslynUsedToObtainReferences(IProjectSearchDescriptor projectSearchDescriptor,
      bool isRoslynUsed)
    {
      using (myShellLocks.UsingReadLock(myShellLocks.ContentModelLocks))
      {
        var project = myBackendProjectModelLocator.TryFindProject(projectSearchDescriptor);
        if (project != null)
          project.SetIsRoslynUsedToObtainReferences(isRoslynUsed);
          
        return Task.CompletedTask;
      }
    }

    /// <summary>
    /// Fires the signal on the shell task queue under myLifetime, so subscribers run there rather
    /// than on the caller's thread. The returned task is the queued task.
    /// </summary>
    private Task FireUpdateProjectsAsync([NotNull] IEnumerable<KeyValuePair<IProjectSearchDescriptor, UpdateFlags>> projects)
    {
      return myShellLocks.Tasks.Queue(myLifetime, () => UpdateProjects.Fire(projects));
    }

    /// <summary>
    /// True for a WinJS-kind project with no sub-items, or with exactly one that is the project
    /// file. For example, a project whose only item is its project file returns true, but adding
    /// default.js makes it return false.
    /// </summary>
    private static bool IsWinJsProjectWithoutContent([NotNull] IProject project)
    {
      if (!project.IsWinJSProjectKind())
        return false;

      IList<IProjectItem> subItems = project.GetSubItems();
      return subItems.Count == 0 || subItems.Count == 1 && subItems[0] == project.ProjectFile;
    }
  }
}
