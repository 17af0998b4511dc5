/*
 * Tracks which projects are unloaded, for the frontend, and relays unload, removal and reload
 * events to the UnloadedProjectSupportManager. The set of unloaded project GUIDs is held twice: in
 * a persistent map from the solution caches, which seeds it at construction, and in an observable
 * collection exposed over the protocol. Every handler updates both copies before looking at the
 * project model. The manager's own signals are forwarded outward through the four USignal
 * properties. Each handler does its work synchronously under a read lock and returns an already
 * completed task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application.Parts;
using JetBrains.Application.PersistentMap;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.Platform.RdFramework.RdVerification;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectModel;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Caches;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.Update;
using JetBrains.Rd.Reflection;
using JetBrains.Util;
using JetBrains.Util.PersistentMap;
using JetBrains.Util.Special;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel
{
  [SolutionInstanceComponent(Instantiation.LegacyDefault)]
  [RdExt]
  public class UnloadedProjectsFrontToBackInterop : RdExtReflectionBindableBase, IUnloadedProjectsFrontToBackInterop
  {
    public ICollectionEvents<Guid> UnloadedProjectGuids { get; }

    private readonly Lifetime myLifetime;
    private readonly ILogger myLogger;
    private readonly IShellLocks myLocks;
    private readonly UnloadedProjectSupportManager myUnloadedProjectSupportManager;
    private readonly IBackendProjectModelLocator myBackendProjectModelLocator;
    /// <summary>
    /// Used as a set: only the keys matter, and every value written here is 0.
    /// </summary>
    private readonly IPersistentSortedMap<Guid, int> myUnloadedProjectGuidsMap;

    public UnloadedProjectsFrontToBackInterop(Lifetime lifetime, ILogger logger, IShellLocks locks, UnloadedProjectSupportManager unloadedProjectSupportManager,
      IBackendProjectModelLocator backendProjectModelLocator, RdShell rd, ISolutionCaches solutionCaches )
    {
      myLifetime = lifetime;
      myLogger = logger;
      myLocks = locks;
      myUnloadedProjectSupportManager = unloadedProjectSupportManager;
      myBackendProjectModelLocator = backendProjectModelLocator;
      UnloadedProjectGuids = new CollectionEvents<Guid>(lifetime, "UnloadedProjectsFrontToBackInterop::UnloadedProjectGuids", new JetHashSet<Guid>()) { SuppressItemErrors = true };

      rd.InitBind ( this, lifetime );

      unloadedProjectSupportManager.AfterProjectReloadedSignal.FlowInto(lifetime, AfterProjectReloadedSignal);
      // Only the project's GUID crosses the protocol, not the project itself.
      unloadedProjectSupportManager.BeforeProjectUnloadedSignal.FlowInto(lifetime, BeforeProjectUnloadedSignal, project => project.Guid);
      unloadedProjectSupportManager.ReferencesToAdd.FlowInto(lifetime, ReferencesToAdd);
      unloadedProjectSupportManager.ReferencesToRemove.FlowInto(lifetime, ReferencesToRemove);

      myUnloadedProjectGuidsMap = solutionCaches.Db.GetMap("UnloadedProjectGuids", UnsafeMarshallers.GuidMarshaller,
        UnsafeMarshallers.IntMarshaller, true);
      // Restores the GUIDs recorded as unloaded in the cache, so the collection is filled before
      // any unload event arrives.
      UnloadedProjectGuids.AddRange(myUnloadedProjectGuidsMap.Keys);
      logger.Verbose("Unloaded projects from cache: {0}", UnloadedProjectGuids.QuoteListIfNeeded());
    }

    public Task<bool> BeforeProjectsUnloadedAsync(IReadOnlyList<IProjectSearchDescriptor> projectSearchDescriptors)
    {
      myLogger.Trace("BeforeProjectUnloaded {0}", projectSearchDescriptors.QuoteListIfNeeded());

      // GUIDs are recorded before the lookup, so a project the locator cannot find is still marked
      // as unloaded.
      myUnloadedProjectGuidsMap.AddRange(projectSearchDescriptors.Select(descriptor => new KeyValuePair<Guid, int>(descriptor.ProjectGuid, 0)));
      UnloadedProjectGuids.AddRange(projectSearchDescriptors.Select(descriptor => descriptor.ProjectGuid));

      return myLocks.ExecuteWithReadLock(() =>
      {
        var foundAll = true;
        // Take three descriptors where the second is not found: the first and third reach the
        // manager, all three GUIDs stay recorded, and the result is false.
        foreach(var projectSearchDescriptor in projectSearchDescriptors)
        {
          var project = myBackendProjectModelLocator.TryFindProject(projectSearchDescriptor);
          if(project != null)
            myUnloadedProjectSupportManager.BeforeProjectUnloaded(project);
          else
            foundAll = false;
        }
        return Task.FromResult(foundAll);
      });
    }

    public Task<bool> BeforeProjectRemovedAsync(IProjectSearchDescriptor projectSearchDescriptor)
    {
      myLogger.Trace("BeforeProjectRemoved {0}", projectSearchDescriptor);

      // The GUID is forgotten whether or not the project was unloaded.
      myUnloadedProjectGuidsMap.Remove(projectSearchDescriptor.ProjectGuid);
      UnloadedProjectGuids.Remove(projectSearchDescriptor.ProjectGuid);

      return myLocks.ExecuteWithReadLock(() =>
      {
        var project = myBackendProjectModelLocator.TryFindProject(projectSearchDescriptor);
        // A project that is found goes to BeforeProjectRemoved and yields true. When none is
        // found, it is handled as an unloaded project: only its GUID is passed to
        // BeforeUnloadedProjectRemoved, and the result is false.
        if(project != null)
        {
          myUnloadedProjectSupportManager.BeforeProjectRemoved(project);
          return Task.FromResult(true);
        }

        myUnloadedProjectSupportManager.BeforeUnloadedProjectRemoved(projectSearchDescriptor.ProjectGuid);
        return Task.FromResult(false);
      });
    }

    public Task<bool> AfterProjectLoadedAsync(IProjectSearchDescriptor projectSearchDescriptor)
    {
      myLogger.Trace("AfterProjectLoaded {0}", projectSearchDescriptor);

      myUnloadedProjectGuidsMap.Remove(projectSearchDescriptor.ProjectGuid);
      UnloadedProjectGuids.Remove(projectSearchDescriptor.ProjectGuid);

      return myLocks.ExecuteWithReadLock(() =>
      {
        // No lookup is made here: the manager gets only the GUID, and the result is always true.
        myUnloadedProjectSupportManager.AfterProjectReloaded(projectSearchDescriptor.ProjectGuid);
        return Task.FromResult(true);
      });
    }

    /// <summary>
    /// These four signals carry the manager's events outward, connected by the FlowInto calls in
    /// the constructor.
    /// </summary>
    public USignal<Dictionary<Guid, Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>> ReferencesToAdd { get; }
    public USignal<Dictionary<Guid, Pair<IProjectReferenceDescriptor, IProjectReferenceProperties>>> ReferencesToRemove { get; }
    public USignal<Guid> BeforeProjectUnloadedSignal { get; }
    public USignal<Guid> AfterProjectReloadedSignal { get; }
  }
}
