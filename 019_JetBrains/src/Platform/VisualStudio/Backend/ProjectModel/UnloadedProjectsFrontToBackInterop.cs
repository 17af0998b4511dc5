/*
 * Passes unload, reload and removal notifications from the frontend to
 * UnloadedProjectSupportManager, and republishes that manager's signals through lifetime-bound
 * signals of its own. Each async method first updates UnloadedProjectGuids outside any lock. It
 * then resolves projects through IBackendProjectModelLocator under a read lock and calls the
 * manager. Results come back as already-completed tasks whose bool tells whether the backend model
 * held the project, except AfterProjectLoadedAsync, which always reports true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;
using JetBrains.Util.Special;
using Platform.VisualStudio.Protocol.FrontToBack;
using Platform.VisualStudio.Protocol.FrontToBack.ProjectModel;

namespace Platform.VisualStudio.Backend.ProjectModel {
  [SolutionInstanceComponent]
  public class UnloadedProjectsFrontToBackInterop : IUnloadedProjectsFrontToBackInterop {
    private readonly Lifetime myLifetime;
    private readonly ILogger myLogger;
    private readonly IShellLocks myLocks;
    private readonly UnloadedProjectSupportManager myUnloadedProjectSupportManager;
    private readonly IBackendProjectModelLocator myBackendProjectModelLocator;

    /// <summary>
    /// Keyed by project GUID, each value pairs a reference descriptor with its properties, as
    /// forwarded from the manager's matching signal.
    /// </summary>
    public ISignal<Dictionary<Guid, Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>> ReferencesToAdd { get; }
    public ISignal<Dictionary<Guid, Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>> ReferencesToRemove { get; }
    public ISignal<Guid> BeforeProjectUnloadedSignal { get; }
    public ISignal<Guid> AfterProjectReloadedSignal { get; }
    public ICollectionEvents<Guid> UnloadedProjectGuids { get; }

    public UnloadedProjectsFrontToBackInterop(Lifetime lifetime, ILogger logger, IShellLocks locks, UnloadedProjectSupportManager unloadedProjectSupportManager, IBackendProjectModelLocator backendProjectModelLocator) {
      myLifetime = lifetime;
      myLogger = logger;
      myLocks = locks;
      myUnloadedProjectSupportManager = unloadedProjectSupportManager;
      myBackendProjectModelLocator = backendProjectModelLocator;
      ReferencesToAdd = new Signal<Dictionary<Guid, Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>>(lifetime, "UnloadedProjectsFrontToBackInterop::ReferencesToAdd");
      ReferencesToRemove = new Signal<Dictionary<Guid, Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>>(lifetime, "UnloadedProjectsFrontToBackInterop::ReferencesToRemove");
      BeforeProjectUnloadedSignal = new Signal<Guid>(lifetime, "UnloadedProjectsFrontToBackInterop::BeforeProjectUnloadedSignal");
      AfterProjectReloadedSignal = new Signal<Guid>(lifetime, "UnloadedProjectsFrontToBackInterop::AfterProjectReloadedSignal");
      // The backing JetHashSet holds each GUID at most once, so repeated unload notices for one
      // project leave a single entry.
      UnloadedProjectGuids = new CollectionEvents<Guid>(lifetime, "UnloadedProjectsFrontToBackInterop::UnloadedProjectGuids", new JetHashSet<Guid>(), false) {SuppressItemErrors = true};
      unloadedProjectSupportManager.AfterProjectReloadedSignal.FlowInto(lifetime, AfterProjectReloadedSignal);
      // The manager's unload signal carries a project, but the interop exposes only its GUID, so
      // the projection maps it here.
      unloadedProjectSupportManager.BeforeProjectUnloadedSignal.FlowInto(lifetime, BeforeProjectUnloadedSignal, project => project.Guid);
      unloadedProjectSupportManager.ReferencesToAdd.FlowInto(lifetime, ReferencesToAdd);
      unloadedProjectSupportManager.ReferencesToRemove.FlowInto(lifetime, ReferencesToRemove);
    }

    public Task<bool> BeforeProjectsUnloadedAsync(IReadOnlyList<IProjectSearchDescriptor> projectSearchDescriptors) {
      myLogger.Trace("BeforeProjectUnloaded {0}", projectSearchDescriptors.QuoteListIfNeeded());
      // GUIDs are marked unloaded before the lock is taken, even for descriptors the locator
      // cannot resolve.
      UnloadedProjectGuids.AddRange(projectSearchDescriptors.Select(descriptor => descriptor.ProjectGuid));
      return myLocks.ExecuteWithReadLock(() => {
        var success = true;
        // A missing project clears success but does not stop the loop. With three descriptors
        // where the second is not found, the manager is told about the first and third, and the
        // result is false. An empty list returns true.
        foreach (var projectInfo in projectSearchDescriptors) {
          var project = myBackendProjectModelLocator.TryFindProject(projectInfo);
          if (project != null)
            myUnloadedProjectSupportManager.BeforeProjectUnloaded(project);
          else success = false;
        }
        return Task.FromResult(success);
      });
    }

    public Task<bool> BeforeProjectRemovedAsync(IProjectSearchDescriptor projectSearchDescriptor) {
      myLogger.Trace("BeforeProjectRemoved {0}", projectSearchDescriptor);
      // The GUID leaves the unloaded set whether or not the project is still in the backend model.
      UnloadedProjectGuids.Remove(projectSearchDescriptor.ProjectGuid);
      return myLocks.ExecuteWithReadLock(() => {
        var project = myBackendProjectModelLocator.TryFindProject(projectSearchDescriptor);
        if (project != null) {
          myUnloadedProjectSupportManager.BeforeProjectRemoved(project);
          return Task.FromResult(true);
        }
        // No project is in the model, so it is handled as an unloaded project and identified to
        // the manager only by GUID. The false result reports that the lookup failed.
        myUnloadedProjectSupportManager.BeforeUnloadedProjectRemoved(projectSearchDescriptor.ProjectGuid);
        return Task.FromResult(false);
      });
    }

    public Task<bool> AfterProjectLoadedAsync(IProjectSearchDescriptor projectSearchDescriptor) {
      myLogger.Trace("AfterProjectLoaded {0}", projectSearchDescriptor);
      // Unlike the other handlers, this one needs no locator lookup, because the manager is
      // notified by GUID alone.
      UnloadedProjectGuids.Remove(projectSearchDescriptor.ProjectGuid);
      return myLocks.ExecuteWithReadLock(() => {
        myUnloadedProjectSupportManager.AfterProjectReloaded(projectSearchDescriptor.ProjectGuid);
        return Task.FromResult(true);
      });
    }
  }
}
