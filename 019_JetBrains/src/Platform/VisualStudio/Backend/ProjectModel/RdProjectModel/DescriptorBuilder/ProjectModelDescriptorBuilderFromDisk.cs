/*
 * Builds project descriptors from disk, one request at a time. Requests go through a sequential
 * processor on the guarded main-thread scheduler, which publishes the request in progress, while
 * the load itself runs free-threaded. There the loader args produce host changes, reload changes
 * are walked recursively into TempData, unloaded projects are marked, and the rest are ordered by
 * ancestor count with references switched. Load errors are captured by installing a fresh
 * collector on the shared diagnostic consumer for the request lifetime.
 * TryExecuteWithProjectHostAndMark uses the same loader args to hand a host and mark to a caller's
 * action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.ProjectsHost;
using JetBrains.ProjectModel.ProjectsHost.Diagnostic;
using JetBrains.ProjectModel.ProjectsHost.Impl;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;
using JetBrains.Application.Environment;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Diagnostics;
using JetBrains.ProjectModel.Search;
using JetBrains.Util.Special;

namespace Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder
{
  [SolutionInstanceComponent]
  internal partial class ProjectModelDescriptorBuilderFromDisk : IProjectModelDescriptorBuilderFromDisk
  {
    private readonly Lifetime myLifetime;
    private readonly ILogger myLogger;
    private readonly IShellLocks myLocks;
    private readonly ISolution mySolution;
    private readonly ShellPartCatalogSet myShellPartCatalogSet;
    private readonly SequentialLifetimes mySolutionLoaderArgSequentialLifetimes;
    private readonly SequentialItemsProcessor<BuildDescriptorsRequest, BuildDescriptorResult> myRequestProcessor;
    public IProperty<SolutionLoaderArgs> SolutionLoaderArgs { get; }
    /// <summary>
    /// Holds the request currently being built; reset to null whether the build succeeds, fails or
    /// is cancelled.
    /// </summary>
    public IProperty<BuildDescriptorsRequest> RequestBeingProcessed { get; }

    public ProjectModelDescriptorBuilderFromDisk(Lifetime lifetime,
      ILogger logger,
      IShellLocks locks,
      ISolution solution,
      ShellPartCatalogSet shellPartCatalogSet)
    {
      myLifetime = lifetime;
      myLogger = logger;
      myLocks = locks;
      mySolution = solution;
      myShellPartCatalogSet = shellPartCatalogSet;
      mySolutionLoaderArgSequentialLifetimes = new SequentialLifetimes(lifetime);
      SolutionLoaderArgs = new Property<SolutionLoaderArgs>(lifetime, "ProjectModelDescriptorBuilderFromDisk::SolutionLoaderArgs");
      RequestBeingProcessed = new Property<BuildDescriptorsRequest>(lifetime, "ProjectModelDescriptorBuilderFromDisk::RequestBeingProcessed");

      // One request is handled at a time, started on the guarded main-thread scheduler, which
      // matches the assertion at the start of BuildDescriptorsAsync.
      myRequestProcessor = new SequentialItemsProcessor<BuildDescriptorsRequest, BuildDescriptorResult>(
        "ProjectModelDescriptorBuilderFromDisk::RequestProcessor", lifetime, async (requestLifetime, request) =>
        {
          try
          {
            RequestBeingProcessed.Value = request;
            var result = await BuildDescriptorsAsync(requestLifetime, request);
            return result;
          }
          catch (OperationCanceledException)
          {
            // A cancelled build is reported as BuildDescriptorResult.Empty rather than rethrown
            // from this handler.
            return BuildDescriptorResult.Empty;
          }
          finally
          {
            RequestBeingProcessed.Value = null;
          }
        }, locks.Tasks.GuardedMainThreadScheduler, int.MaxValue);
    }

    public Task<BuildDescriptorResult> RequestBuildDescriptorsAsync(Lifetime requestLifetime,
      [NotNull] BuildDescriptorsRequest request)
    {
      // Queues the request behind earlier ones; the task completes with what the processor handler
      // returns for it.
      return myRequestProcessor.SendAsync(requestLifetime, request);
    }

    /// <summary>
    /// Returns false after a trace when the descriptor is null, no loader args are available, or
    /// they yield no host or no mark; otherwise runs action synchronously and returns true.
    /// </summary>
    public bool TryExecuteWithProjectHostAndMark(IProjectSearchDescriptor projectSearchDescriptor,
      ISolutionConfigurationAndPlatform solutionConfigurationAndPlatform,
      Action<IProjectHost, IProjectMark> action)
    {
      if (projectSearchDescriptor == null)
      {
        myLogger.Trace("No descriptor");
        return false;
      }

      var args = TryReuseSolutionLoaderArgsOrCreateNew();
      if (args == null)
      {
        myLogger.Trace("No args. Cannot execute");
        return false;
      }

      var (projectHost, projectMark) = args.GetProjectHostAndMark(projectSearchDescriptor, solutionConfigurationAndPlatform);
      if (projectHost == null || projectMark == null)
      {
        myLogger.Trace("No project host and mark for {0}", projectSearchDescriptor);
        return false;
      }
      
      action(projectHost, projectMark);
      return true;
    }
    
    private async Task<BuildDescriptorResult> BuildDescriptorsAsync(Lifetime lifetime,
      [NotNull] BuildDescriptorsRequest request,
      [CanBeNull] Action beforeSyncStarted = null,
      [CanBeNull] Action afterProjectsLoaded = null)
    {
      // Must be entered on the guarded context the processor uses; the heavy work below is moved
      // to a free thread.
      myLocks.LogAssertGuarded();
      myLogger.Trace(nameof(BuildDescriptorsAsync));

      var solutionLoaderArgs = TryReuseSolutionLoaderArgsOrCreateNew();
      if (solutionLoaderArgs == null)
      {
        myLogger.Trace("Failed to create solution loader args. Lifetime must be terminated.");
        return BuildDescriptorResult.Empty;
      }

      myLogger.Trace("Before sync started. SolutionConfig: {0}", request.SolutionConfigurationAndPlatform);
      // Exceptions from the optional hooks are caught by the logger, so a failing hook does not
      // abort the build.
      if (beforeSyncStarted != null)
        myLogger.Catch(beforeSyncStarted);

      try
      {
        var result = await myLocks.Tasks.StartNew(lifetime, Scheduling.FreeThreaded,
          () =>
          {
            // A new collector per build, installed on the shared diagnostic consumer only for this
            // lifetime, so this result carries only this load's errors; the cast throws if the
            // args hold a different consumer type.
            var diagnosticConsumer = new MyLoadDiagnosticConsumer();
            ((BackendProjectModelLoadDiagnosticConsumer) solutionLoaderArgs.LoadDiagnosticConsumer).ConsumeErrors(
              lifetime, diagnosticConsumer);
            var projectsToUpdate = request.ProjectFilter;
            var projectHostChanges = SolutionLoader.CreateProjectDescriptors(solutionLoaderArgs,
              request.SolutionConfigurationAndPlatform,
              request.LogFilePath, projectsToUpdate);

            myLogger.Trace("Projects host changes: {0}.", projectHostChanges.Count);

            myLogger.Trace("Applying project host changes");

            var data = new TempData();
            // Only reload changes are walked; top-level ones get a null parent and their children
            // are visited recursively.
            foreach (var reloadChange in projectHostChanges.OfType<ProjectHostReloadChange>())
            {
              // Throws OperationCanceledException once the lifetime ends, stopping between items;
              // the catch below logs and rethrows it.
              lifetime.ThrowIfNotAlive();
              FillBuildDescriptorResult(reloadChange, null, data, request);
            }

            // Marking happens after the whole tree is collected, because unloaded projects are
            // discovered during the walk.
            foreach (var unloadedProjectMark in data.UnloadedProjectMarks)
            {
              lifetime.ThrowIfNotAlive();
              solutionLoaderArgs.SolutionStructureContainer.SetState(unloadedProjectMark,
                ProjectMarkState.UNLOADED);
            }

            var projectDescriptors = new List<Pair<IProjectDescriptor, IProjectReferencesDescriptor>>();

            foreach (var orderedDescriptor in data.GetOrdererDescriptors())
            {
              lifetime.ThrowIfNotAlive();
              var mark = orderedDescriptor.Item3;
              
              // Unloaded descriptors were still added to TempData before being recognized as
              // unloaded, so they must be filtered out here.
              if (!data.UnloadedProjectMarks.Contains(mark))
              {
                var descriptor = orderedDescriptor.Item1;
                // The published reference descriptor is the one returned by the switcher for this
                // mark, not the one from the reload change.
                var newReferenceDescriptor =
                  solutionLoaderArgs.ProjectToOutputAssemblySwitcher.Switch(mark, orderedDescriptor.Item2);
                projectDescriptors.Add(Pair.Of(descriptor, newReferenceDescriptor));
              }
            }

            // Errors is whatever text the collector accumulated while the diagnostic consumer
            // forwarded to it during this load.
            var buildDescriptorResult = new BuildDescriptorResult(diagnosticConsumer.Errors.ToString(),
              projectDescriptors);

            myLogger.Trace("Created descriptors: {0}. Errors: {1}", buildDescriptorResult.ProjectDescriptors.Count,
              buildDescriptorResult.Errors.QuoteListIfNeeded());

            return buildDescriptorResult;
          });

        return result;
      }
      catch (OperationCanceledException)
      {
        myLogger.Trace("BuildDescriptorsAsync canceled");
        // Rethrown so the processor handler turns it into an empty result.
        throw;
      }
      finally
      {
        myLogger.Trace("After projects loaded");
        // Runs on success, failure and cancellation alike.
        if (afterProjectsLoaded != null)
          myLogger.Catch(afterProjectsLoaded);
      }
    }

    /// <summary>
    /// Records a reload change and its descendants depth-first into tempData, returning the
    /// descriptor, or null when the change has none, is a duplicate website or is an unloaded
    /// project.
    /// </summary>
    [CanBeNull]
    private IProjectDescriptor FillBuildDescriptorResult([NotNull] ProjectHostReloadChange change,
      [CanBeNull] IProjectDescriptor parentProjectDescriptor,
      TempData tempData, BuildDescriptorsRequest request)
    {
      var projectDescriptor = change.ProjectDescriptor;

      if (projectDescriptor == null)
      {
        return null;
      }

      var addDescriptorRes =
        tempData.AddDescriptorWithParent(projectDescriptor, change.ProjectReferencesDescriptor,
          parentProjectDescriptor, change.ProjectMark);
      
      switch (addDescriptorRes)
      {
        // A descriptor reached a second time has its parent link updated but its children are not
        // walked again.
        case TempData.AddDescriptorResult.IgnoreAsAlreadyAdded:
          return projectDescriptor;
        case TempData.AddDescriptorResult.IgnoreAsDuplicateWebsite:
          myLogger.Trace("Ignored duplicated website: {0}", projectDescriptor);
          return null;
      }

      // Checked after adding, so the descriptor stays in TempData and is dropped later via
      // UnloadedProjectMarks; its children are never visited.
      if (request.UnloadedProjectsGuids.Contains(change.ProjectMark.Guid))
      {
        myLogger.Trace("Unloaded project: {0}", projectDescriptor);
        tempData.AddUnloadedProjectMark(change.ProjectMark);
        return null;
      }
      
      // The logger catches for the whole child loop: an exception in one child skips its remaining
      // siblings, yet this descriptor is still returned.
      myLogger.Catch(() =>
        {
          myLogger.Trace("Added: {0}", projectDescriptor);
          foreach (var childOfReloadedProject in change.Children.OfType<ProjectHostReloadChange>())
          {
            FillBuildDescriptorResult(childOfReloadedProject, projectDescriptor, tempData, request);
          }
        });

      return projectDescriptor;
    }

    /// <summary>
    /// Per-build accumulator: descriptors with their references and marks, immediate parent links,
    /// website locations seen, and unloaded marks.
    /// </summary>
    private class TempData
    {
      private readonly Dictionary<IProjectDescriptor, IProjectReferencesDescriptor> myAllDescriptors =
        new Dictionary<IProjectDescriptor, IProjectReferencesDescriptor>();

      private readonly Dictionary<IProjectDescriptor, IProjectDescriptor> myImmediateParentDescriptors =
        new Dictionary<IProjectDescriptor, IProjectDescriptor>();

      private readonly Dictionary<IProjectDescriptor, IProjectMark> myProjectMarks =
        new Dictionary<IProjectDescriptor, IProjectMark>();

      /// <summary>
      /// Locations of websites already added, used to drop a second website descriptor at the same
      /// path.
      /// </summary>
      private readonly JetHashSet<FileSystemPath> myWebsiteLocations = new JetHashSet<FileSystemPath>();

      public IList<IProjectMark> UnloadedProjectMarks { get; }

      public TempData()
      {
        UnloadedProjectMarks = new List<IProjectMark>();
      }

      public void AddUnloadedProjectMark(IProjectMark projectMark)
      {
        UnloadedProjectMarks.Add(projectMark);
      }

      public enum AddDescriptorResult
      {
        Added,
        IgnoreAsAlreadyAdded,
        IgnoreAsDuplicateWebsite
      }

      /// <summary>
      /// The parent link is recorded before any duplicate check, so it is set even for ignored
      /// descriptors and a later parent overwrites an earlier one.
      /// </summary>
      public AddDescriptorResult AddDescriptorWithParent([NotNull] IProjectDescriptor descriptor,
        [CanBeNull] IProjectReferencesDescriptor referencesDescriptor,
        [CanBeNull] IProjectDescriptor parentDescriptor, IProjectMark projectMark)
      {
        if (parentDescriptor != null)
        {
          var projectSearchDescriptor = parentDescriptor.ToProjectSearchDescriptor();
          descriptor.SetParentProjectPointer(projectSearchDescriptor);
          myImmediateParentDescriptors[descriptor] = parentDescriptor;
        }

        if (myAllDescriptors.ContainsKey(descriptor))
        {
          return AddDescriptorResult.IgnoreAsAlreadyAdded;
        }

        if (descriptor.ProjectProperties.ProjectKind == ProjectKind.WEBSITE)
        {
          var projectLocation = descriptor.ProjectLocation;
          // HashSet Add returns false for a location already present, e.g. two website descriptors
          // for the same folder keep only the first.
          if (!myWebsiteLocations.Add(projectLocation))
          {
            return AddDescriptorResult.IgnoreAsDuplicateWebsite;
          }
        }

        // Both dictionaries get the same key here, so every key in myAllDescriptors can be looked
        // up in myProjectMarks.
        myAllDescriptors.Add(descriptor, referencesDescriptor);
        myProjectMarks.Add(descriptor, projectMark);
        return AddDescriptorResult.Added;
      }

      /// <summary>
      /// Sorts all descriptors with TopoSort using a comparer of ancestor counts, then pairs each
      /// with its references and mark.
      /// </summary>
      public IList<Tuple<IProjectDescriptor, IProjectReferencesDescriptor, IProjectMark>> GetOrdererDescriptors()
      {
        var parents = new Dictionary<IProjectDescriptor, JetHashSet<IProjectDescriptor>>();

        ISet<IProjectDescriptor> GetParents(IProjectDescriptor descriptor)
        {
          // Ancestor sets are cached so each chain is computed once per call.
          if (parents.TryGetValue(descriptor, out JetHashSet<IProjectDescriptor> existing))
            return existing;

          if (myImmediateParentDescriptors.TryGetValue(descriptor, out IProjectDescriptor parent))
          {
            // Ancestors are the parent's ancestors plus the parent; recursion stops at a
            // descriptor with no recorded parent, so parent links must not form a cycle.
            var result = new JetHashSet<IProjectDescriptor>(GetParents(parent)) {parent};
            parents.Add(descriptor, result);
            return result;
          }

          // Roots share the library's empty set, which is never modified here.
          parents.Add(descriptor, JetHashSet<IProjectDescriptor>.Empty);
          return JetHashSet<IProjectDescriptor>.Empty;
        }

        int? Compare(IProjectDescriptor d1, IProjectDescriptor d2)
        {
          var parents1 = GetParents(d1);
          var parents2 = GetParents(d2);
          // E.g. grandchild C under B under root A compares with A as 2 - 0 = 2; this never
          // returns null.
          return parents1.Count - parents2.Count;
        }

        var sortedProjectDescriptors = myAllDescriptors.Keys.TopoSort(Compare);

        // Indexing cannot miss, since every key came from myAllDescriptors and was added to
        // myProjectMarks at the same time.
        return sortedProjectDescriptors
          .Select(projectDescriptor =>
            Tuple.Create(projectDescriptor, myAllDescriptors[projectDescriptor], myProjectMarks[projectDescriptor]))
          .ToList();
      }
    }
  }
}
