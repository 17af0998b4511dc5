/*
 * Solution-level component that takes project model requests from the Visual Studio front end and
 * turns them into backend work. Lookups resolve a search descriptor through the locator and return
 * null when no project matches. Reference, rename, remove and file property calls forward to the
 * updater or the change handler. Project refreshes are gathered as descriptor-to-flags pairs and
 * published through the UpdateProjects signal on the shell task queue, so subscribers perform the
 * actual update. Model reads happen under the content model read lock, while removals and debugger
 * property imports take the write lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.Progress;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Assemblies.Interfaces;
using JetBrains.ProjectModel.Interop;
using JetBrains.ProjectModel.Model2.Assemblies.Interfaces;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Properties.VCXProj;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.Tasks;
using JetBrains.ProjectModel.Transaction;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;
using JetBrains.Util.Dotnet.TargetFrameworkIds;
using JetBrains.Util.Special;
using Platform.VisualStudio.Protocol.FrontToBack;

namespace Platform.VisualStudio.Backend.ProjectModel
{
  [SolutionInstanceComponent]
  internal class VisualStudioToBackendInterop : IVisualStudioToBackendInterop
  {
    /// <summary>
    /// Component lifetime; it bounds the signal, the queued target framework rescans and every
    /// queued signal firing.
    /// </summary>
    private readonly Lifetime myLifetime;
    [NotNull] private readonly ILogger myLogger;
    [NotNull] private readonly IShellLocks myShellLocks;
    [NotNull] private readonly ISolution mySolution;
    [NotNull] private readonly IProjectModelUpdater myProjectModelUpdater;
    [NotNull] private readonly IFrontendChangeHandler myFrontendChangeHandler;
    [NotNull] private readonly IBackendProjectModelLocator myBackendProjectModelLocator;


    public VisualStudioToBackendInterop(
        Lifetime lifetime,
        [NotNull] ILogger logger,
        [NotNull] IShellLocks shellLocks,
        [NotNull] ISolution solution,
        [NotNull] ISolutionLoadTasksScheduler scheduler,
        [NotNull] IProjectModelUpdater projectModelUpdater,
        [NotNull] IFrontendChangeHandler frontendChangeHandler, 
        [NotNull] IBackendProjectModelLocator backendProjectModelLocator)
    {
      myLifetime = lifetime;
      myLogger = logger;
      myShellLocks = shellLocks;
      mySolution = solution;
      myProjectModelUpdater = projectModelUpdater;
      myFrontendChangeHandler = frontendChangeHandler;
      myBackendProjectModelLocator = backendProjectModelLocator;
      // The signal lives on the component lifetime and is named after the class so its firings can
      // be told apart.
      UpdateProjects = new Signal<IEnumerable<KeyValuePair<IProjectSearchDescriptor, UpdateFlags>>>(lifetime, GetType().Name + ".UpdateProjects");

      // Runs at the Done stage of solution load: every WinJS project that has no sub items, or
      // only its project file, is requested with UpdateChildren and SkipUserFilesReload so its
      // children get rebuilt.
      scheduler.EnqueueTask(new SolutionLoadTask("Update Projects on Final Synchronization", SolutionLoadTaskKinds.Done, async () =>
      {
        // Before WinJSProjects are read as usual C# file targets, we need to replace them with the correct versions.
        var projects = mySolution.GetAllProjects()
          .Where(IsWinJsProjectWithoutContent)
          .ToDictionary(
            p => ((IProject) p).ToProjectSearchDescriptor(),
            p => UpdateFlags.UpdateChildren | UpdateFlags.SkipUserFilesReload);

        // A barrier is set only when such projects exist, so other Done-stage tasks wait for the
        // firing; with none, nothing is fired and no barrier is set.
        if (projects.Count > 0)
          using (scheduler.SetTasksBarrierOnNextKind(SolutionLoadTaskKinds.Done, "Wait to Fix WinJs projects"))
            await FireUpdateProjectsAsync(projects);
      }));
    }

    // Environment (IProjecStructure/WAVE) sends csproj, vbproj and other files to CPS.

    public async Task<IProject> UpdateOrCreateProjectAsync(IProjectDescriptor projectDescriptor, UpdateFlags flags)
    {
      // Old target frameworks are captured only when the flags don't ask to synchronize files and
      // folders and the project already exists; otherwise the comparison below is skipped and no
      // rescan is queued.
      IReadOnlyList<TargetFrameworkId> oldTargetFrameworks = null;
      if (!flags.SynchronizeFilesAndFolders())
      {
        var project = myBackendProjectModelLocator.TryFindProject(projectDescriptor.ToProjectSearchDescriptor());
        if (project != null)
          oldTargetFrameworks = project.TargetFrameworkIds;
      }
      var updated = await myProjectModelUpdater.UpdateOrCreateProjectAsync(projectDescriptor, flags);
      // For a .NET Core project, a changed framework set triggers a TFM update. Example: old
      // {net472, netcoreapp3.1} and new {netcoreapp3.1} differ in count; old {A, B} and new {A, C}
      // have equal counts but B is missing, so both cases queue a rescan.
      if (oldTargetFrameworks != null && updated.IsDotNetCoreProject())
      {
        var newTargetFrameworks = updated.TargetFrameworkIds;
        if (oldTargetFrameworks.Count != newTargetFrameworks.Count
            || oldTargetFrameworks.Any(id => !newTargetFrameworks.Contains(id)))

        {
          // The rescan runs later on the shell queue under the component lifetime; this method
          // returns the updated project without waiting for it.
          myShellLocks.Queue(myLifetime, GetType().Name + ".ScheduleOnTargetFrameworkChange", () =>
          {
            UpdateProjectsAsync(new[] {projectDescriptor}, ProjectUpdateReason.TFM);
          });
        }
      }
      return updated;
    }

    public Task UpdateProjectReferencesAsync([NotNull] [ItemNotNull] IList<Pair<IProjectSearchDescriptor, IList<Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>>> descriptors,
      bool notifyChangeManager)
    {
      return myProjectModelUpdater.UpdateProjectReferencesAsync(descriptors, notifyChangeManager);
    }

    public IProjectToModuleReference FindProjectReference(IProjectSearchDescriptor projectSearchDescriptor, IProjectReferenceDescriptor referenceDescriptor)
    {
      return myProjectModelUpdater.FindProjectReference(projectSearchDescriptor, referenceDescriptor);
    }

    /// <summary>
    /// Null when no project matches the descriptor; otherwise the lookup is left to the project for
    /// the given name and framework.
    /// </summary>
    public IProjectToModuleReference FindProjectReferenceByName(IProjectSearchDescriptor projectSearchDescriptor, [NotNull] string referenceName, [CanBeNull] TargetFrameworkId targetFrameworkId)
    {
      var project = myBackendProjectModelLocator.TryFindProject(projectSearchDescriptor);
      if (project == null) return null;
      return project.GetModuleReference(referenceName, targetFrameworkId);
    }

    public IProjectToPackageReference FindProjectPackagesReference(IProjectSearchDescriptor projectSearchDescriptor, NugetId nugetId, [CanBeNull] TargetFrameworkId targetFrameworkId = null)
    {
      var project = myBackendProjectModelLocator.TryFindProject(projectSearchDescriptor);
      if (project == null) return null;
      return project.GetPackagesReference(nugetId, targetFrameworkId);
    }

    /// <summary>
    /// Walks the project's references for that framework and returns the first one whose resolved
    /// project builds to exactly the given DLL path. Unresolved references are skipped, and null
    /// comes back when none match.
    /// </summary>
    public IProjectToProjectReference FindProjectToProjectReferenceByOutputPath(IProjectSearchDescriptor projectSearchDescriptor, FileSystemPath referencedDllPath, [NotNull] TargetFrameworkId targetFrameworkId)
    {
      var project = myBackendProjectModelLocator.TryFindProject(projectSearchDescriptor);
      if (project == null) return null;
      foreach (var projectToProjectReference in project.GetProjectReferences(targetFrameworkId))
      {
        // This doesn't resolve projects by SolutionCache, but should be enough for most cases.
        var resolvedProject = projectToProjectReference.ResolveResult();
        if (resolvedProject != null &&
            resolvedProject.GetOutputFilePath(targetFrameworkId) == referencedDllPath)
          return projectToProjectReference;
      }

      return null;
    }

    public Task<IList<RenameRequest>>  HandleRenameAsync(IList<RenameRequest> renames)
    {
      return myFrontendChangeHandler.HandleRenameAsync(renames);
    }

    public Task HandleRemoveAsync(IList<IProjectFileOrFolderSearchDescriptor> removes)
    {
      return myFrontendChangeHandler.HandleRemoveAsync(removes);
    }

    public Task UpdateProjectFilePropertiesAsync(List<Tuple<IProjectSearchDescriptor, FileSystemPath, IProjectFileProperties>> fileProperties)
    {
      return myFrontendChangeHandler.HandleUpdateProjectFilePropertiesAsync(fileProperties);
    }

    public Task UpdateProjectsAsync(IEnumerable<IProjectSearchDescriptor> projectSearchDescriptors, ProjectUpdateReason updateReason)
    {
      // The read lock is held while descriptors are resolved and flags are chosen, so the projects
      // can't change underneath.
      using (myShellLocks.ContentModelLocks.UsingReadLock())
      {
        var updateProjects = new List<KeyValuePair<IProjectSearchDescriptor, UpdateFlags>>();
        foreach (var projectSearchDescriptor in projectSearchDescriptors)
        {
          var project = myBackendProjectModelLocator.TryFindProject(projectSearchDescriptor);
          // Descriptors with no matching project, or whose project isn't opened, are dropped
          // silently.
          if (project == null || !project.IsOpened)
            continue;

          // Every entry starts from UpdateProjectReferences; the switch can only add to it.
          var flags = UpdateFlags.UpdateProjectReferences;   // project references added to files.
          // ParseRequired on a WinJS project without content, or BuildConfiguration on a VCX
          // project, adds UpdateChildren. TFM adds properties and MSBuild projects. Every other
          // pairing, such as ParseRequired on a C# project, keeps only project references.
          switch (updateReason)
          {
            case ProjectUpdateReason.ParseRequired when IsWinJsProjectWithoutContent(project):
            case ProjectUpdateReason.BuildConfiguration when project.IsVCXProject():
              flags |= UpdateFlags.UpdateChildren; // IsMainFileOfProject, FileNode changes
              break;
            case ProjectUpdateReason.TFM:
              flags |= // If MSBuild is going to be run after re-open these flags allow us to apply them early
                UpdateFlags.UpdateProperties | UpdateFlags.UpdateMsBuildProjects | UpdateFlags.UpdateProjectReferences;
              break;
          }

          updateProjects.Add(new KeyValuePair<IProjectSearchDescriptor, UpdateFlags>(projectSearchDescriptor, flags));
        }

        // When nothing is left, a completed task is returned and the signal isn't fired.
        if (updateProjects.IsEmpty())
          return Task.CompletedTask;

        return FireUpdateProjectsAsync(updateProjects);
      }
    }

    public async Task FireUpdateAllProjectsAsync()
    {
      // The snapshot is built under the read lock, and the signal is fired only after the lock is
      // released. Misc files and the solution project are excluded, and each remaining project
      // gets UpdateChildren and UpdateProjectReferences.
      Dictionary<IProjectSearchDescriptor, UpdateFlags> flatProject;
      using (myShellLocks.ContentModelLocks.UsingReadLock())
      {
        flatProject = mySolution.GetAllProjects()
          .Where(project => !project.IsMiscFilesProject() && !project.IsSolutionProject())
          .ToDictionary(p => p.ToProjectSearchDescriptor(),
            p => (UpdateFlags)(UpdateFlags.UpdateChildren | UpdateFlags.UpdateProjectReferences));
      }

      await FireUpdateProjectsAsync(flatProject);
    }

    /// <summary>
    /// Starts from all projects except misc files, solution folders and SDK modules. Each
    /// descriptor that resolves takes its project out of that set, and each unresolved one is
    /// collected as missing. What remains is removed, and the missing list is returned. Example:
    /// projects A, B, C and descriptors for A and D remove B and C and return D.
    /// </summary>
    public Task<IEnumerable<IProjectSearchDescriptor>> RemoveRedundantProjects(IEnumerable<IProjectSearchDescriptor> existingDescriptors)
    {
      myLogger.Trace("RemoveRedundantProjects");
      using (myShellLocks.ContentModelLocks.UsingReadLock())
      {
        var missingProjects = new List<IProjectSearchDescriptor>();
        var redundantProjects = new JetHashSet<IProject>(mySolution.GetAllProjects().Where(project =>
        {
          if (project.IsMiscFilesProject() || project.ProjectProperties.ProjectKind == ProjectKind.SOLUTION_FOLDER)
            return false;
          // Do not remove netstandard.dll (and maybe csc.dll) which isn't represented in descriptors.
          if (project is ISdkModule)
            return false;
          return true;
        }));
        foreach (var descriptor in existingDescriptors)
        {
          var project = myBackendProjectModelLocator.TryFindProject(descriptor);
          if (project == null)
            missingProjects.Add(descriptor);
          else
            redundantProjects.Remove(project);
        }

        myLogger.Trace("Removing projects: {0}",
          redundantProjects.Select(project => project.Name).QuoteListIfNeeded());
        // The write lock and the batch cookie group every removal into one project model change;
        // IsValid skips projects that are no longer valid.
        if (redundantProjects.Any())
          using (myShellLocks.UsingWriteLock())
          using (new ProjectModelBatchChangeCookie(mySolution, SimpleTaskExecutor.Instance))
          {
            foreach (var project in redundantProjects)
              if (project.IsValid())
              {
                myLogger.Trace("Remove redundant project: {0}", project.Name);
                ((ProjectItemBase) project).DoRemove();
              }
          }

        myLogger.Trace("Missing projects: {0}", missingProjects.QuoteListIfNeeded());
        return Task.FromResult((IEnumerable<IProjectSearchDescriptor>) missingProjects);
      }
    }

    /// <summary>
    /// Subscribers receive the descriptor-to-flags pairs and perform the project updates
    /// themselves.
    /// </summary>
    public ISignal<IEnumerable<KeyValuePair<IProjectSearchDescriptor, UpdateFlags>>> UpdateProjects { get; }

    /// <summary>
    /// Resolves the project, then requires C++ properties and a C++ configuration for the framework
    /// returned by GetRandomTargetFrameworkId. Each failed step logs and returns a completed task
    /// without changing anything.
    /// </summary>
    public Task UpdateVcxDebuggerPropertiesAsync(IProjectSearchDescriptor projectSearchDescriptor, VcxDebuggerProperties debuggerProperties)
    {
      using (myShellLocks.ContentModelLocks.UsingReadLock())
      {
        myLogger.Trace("UpdateVcxDebuggerPropertiesAsync for {0}", projectSearchDescriptor);
        var project = myBackendProjectModelLocator.TryFindProject(projectSearchDescriptor);
        if (project == null)
        {
          myLogger.Trace("Project not found");
          return Task.CompletedTask;
        }

        if (!(project.ProjectProperties is VCXProjectProperties properties))
        {
          myLogger.Trace("Properties must be C++ but was {0}", project.ProjectProperties.GetType().Name);
          return Task.CompletedTask;
        }

        if (!(properties.ActiveConfigurations.GetOrCreateConfiguration(project.GetRandomTargetFrameworkId()) is
          VCXProjectConfiguration configuration))
        {
          myLogger.Trace("Configuration must be C++");
          return Task.CompletedTask;
        }

        var oldProperties = configuration.ExportDebuggerProperties();
        // The write lock is taken only when the exported properties differ, so pushing identical
        // settings causes no model change.
        if (!oldProperties.Equals(debuggerProperties))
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
    /// Firing goes through the shell task queue under the component lifetime; the task returned is
    /// the one the queue gives back for that work.
    /// </summary>
    private Task FireUpdateProjectsAsync(IEnumerable<KeyValuePair<IProjectSearchDescriptor, UpdateFlags>> projects)
    {
      return myShellLocks.Tasks.Queue(myLifetime, () =>
      {
        UpdateProjects.Fire(projects);
      });
    }

    /// <summary>
    /// A WinJS project counts as without content when it has no sub items or only its project file.
    /// Example: [project file] gives true; [project file, default.js] gives false.
    /// </summary>
    private static bool IsWinJsProjectWithoutContent([NotNull] IProject project)
    {
      if (!project.IsWinJSProjectKind()) return false;
      var subItems = project.GetSubItems();
      return subItems.Count == 0 || subItems.Count == 1 && subItems[0] == project.ProjectFile;
    }
  }
}
