/*
 * Builds project model descriptors by loading the solution's projects from disk. Build requests go
 * through a sequential processor on the guarded main-thread scheduler, which publishes the active
 * request in RequestBeingProcessed and then calls BuildDescriptorsAsync. That path and
 * TryExecuteWithProjectHostAndMark share one cached SolutionLoaderArgs, which is created on first
 * need and reused until its lifetime is terminated. Loader diagnostics for the solution, and for
 * projects not listed as unloaded, are joined into one error string that is returned together with
 * the descriptors.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Catalogs;
using JetBrains.Application.Environment;
using JetBrains.Application.Parts;
using JetBrains.Application.Threading;
using JetBrains.Application.Threading.Tasks;
using JetBrains.Collections;
using JetBrains.DataFlow;
using JetBrains.Diagnostics;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.ProjectsHost;
using JetBrains.ProjectModel.ProjectsHost.Impl;
using JetBrains.ProjectModel.Search;
using JetBrains.ProjectModel.SolutionStructure.SolutionConfigurations;
using JetBrains.ProjectModel.Update;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Platform.VisualStudio.Backend.ProjectModel.RdProjectModel.DescriptorBuilder
{
  [SolutionInstanceComponent(Instantiation.DemandAnyThreadSafe)]
  class ProjectModelDescriptorBuilderFromDisk : IProjectModelDescriptorBuilderFromDisk
  {
    private readonly Lifetime myLifetime;
    private readonly ILogger myLogger;
    private readonly IShellLocks myLocks;
    private readonly ISolution mySolution;

    private readonly ShellPartCatalogSet myShellPartCatalogSet;
    /// <summary>
    /// Each Next() call terminates the lifetime handed out by the previous call. Termination runs
    /// the callback that clears SolutionLoaderArgs, so replacing the args retires the old value.
    /// </summary>
    private readonly SequentialLifetimes mySolutionLoaderArgSequentialLifetimes;

    private readonly SequentialItemsProcessor<BuildDescriptorsRequest, BuildDescriptorResult> myRequestProcessor;

    public IProperty<SolutionLoaderArgs?> SolutionLoaderArgs { get; }
    public IProperty<BuildDescriptorsRequest?> RequestBeingProcessed { get; }

    public ProjectModelDescriptorBuilderFromDisk(Lifetime lifetime, ILogger logger, IShellLocks locks,
      ISolution solution, ShellPartCatalogSet shellPartCatalogSet)
    {
      myLifetime = lifetime;
      myLogger = logger;
      myLocks = locks;
      mySolution = solution;
      myShellPartCatalogSet = shellPartCatalogSet;
      mySolutionLoaderArgSequentialLifetimes = new SequentialLifetimes(lifetime);

      SolutionLoaderArgs = new Property<SolutionLoaderArgs?>(lifetime, nameof(ProjectModelDescriptorBuilderFromDisk) + "::" + nameof(SolutionLoaderArgs));
      RequestBeingProcessed = new Property<BuildDescriptorsRequest?>(lifetime, nameof(ProjectModelDescriptorBuilderFromDisk) + "::" + nameof(RequestBeingProcessed));

      myRequestProcessor =
        new SequentialItemsProcessor<BuildDescriptorsRequest, BuildDescriptorResult>(
          nameof(ProjectModelDescriptorBuilderFromDisk) + "::" + "RequestProcessor",
          lifetime, async (requestLifetime, request) =>
          {
            // A cancelled request resolves with BuildDescriptorResult.Empty instead of a faulted
            // task. The finally block clears RequestBeingProcessed on success, cancellation and
            // failure alike.
            try
            {
              RequestBeingProcessed.Value = request;

              return await BuildDescriptorsAsync(requestLifetime, request);
            }
            catch (OperationCanceledException)
            {
              return BuildDescriptorResult.Empty;
            }
            finally 
            {
              RequestBeingProcessed.Value = null;
            }
          }, myLocks.Tasks.GuardedMainThreadScheduler, int.MaxValue);
    }


    /// <summary>
    /// The returned task completes only when the processor reaches this request and finishes
    /// building it.
    /// </summary>
    public Task<BuildDescriptorResult> RequestBuildDescriptorsAsync(Lifetime requestLifetime, [NotNull] BuildDescriptorsRequest request)
    {
      return myRequestProcessor.SendAsync(requestLifetime, request);
    }

    /// <summary>
    /// Returns false and traces the reason when the descriptor is null, no loader args can be
    /// obtained, or either the host or the mark is missing. The action runs only when both are
    /// found.
    /// </summary>
    public bool TryExecuteWithProjectHostAndMark(IProjectSearchDescriptor projectSearchDescriptor,
      ISolutionConfigurationAndPlatform solutionConfigurationAndPlatform,
      Action<IProjectHost, IProjectMark> action)
    {
      if (projectSearchDescriptor is null)
      {
        myLogger.Trace("No descriptor");
        return false;
      }

      var solutionLoaderArgs = TryReuseSolutionLoaderArgsOrCreateNew();
      if (solutionLoaderArgs is null)
      {
        myLogger.Trace("No args. Cannot execute");
        return false;
      }

      var (host, mark) = solutionLoaderArgs.GetProjectHostAndMark(projectSearchDescriptor, solutionConfigurationAndPlatform);
      if (host is null || mark is null)
      {
        myLogger.Trace("No project host and mark for {0}", projectSearchDescriptor);
        return false;
      }

      action(host, mark);
      return true;
    }

    
    [CanBeNull]
    private SolutionLoaderArgs? TryReuseSolutionLoaderArgsOrCreateNew()
    {
      // With sync: true the async method takes the synchronous Create branch and never awaits, so
      // the task is already complete on return. The assert checks this before reading Result.
      var task = TryReuseSolutionLoaderArgsOrCreateNewAsync(sync: true);
      myLogger.Assert(task.IsCompleted, "task.IsCompleted");
      return task.Result;
    }

    [ItemCanBeNull]
    private async Task<SolutionLoaderArgs?> TryReuseSolutionLoaderArgsOrCreateNewAsync(bool sync = false)
    {
      var result = SolutionLoaderArgs.Value;
      // Args are reused only while their own lifetime is alive. A terminated or null value falls
      // through to creating new ones.
      if (result != null && !result.Lifetime.IsTerminated)
      {
        myLogger.TraceVerbose("Reusing already created solution loader args");
        return result;
      }

      myLogger.TraceVerbose("Start registering project loaders");
      // New args are bound to the component lifetime, not to the sequential lifetime below.
      result = sync
        ? JetBrains.ProjectModel.ProjectsHost.SolutionLoaderArgs.Create(myLifetime, mySolution, myShellPartCatalogSet)
        : await JetBrains.ProjectModel.ProjectsHost.SolutionLoaderArgs.CreateAsync(myLifetime, mySolution, myShellPartCatalogSet);

      // Next() must run before the new value is stored. Terminating the previous lifetime runs its
      // callback, which sets the property to null. In the reverse order, that callback would erase
      // the args just created.
      var argsLifetime = mySolutionLoaderArgSequentialLifetimes.Next();
      SolutionLoaderArgs.Value = result;

      argsLifetime.OnTermination(() => SolutionLoaderArgs.Value = null);
      return result;
    }

    [NotNull]
    private async Task<BuildDescriptorResult> BuildDescriptorsAsync(Lifetime lifetime,
      [NotNull] BuildDescriptorsRequest request,
      [CanBeNull] Action beforeSyncStarted = null,
      [CanBeNull] Action afterProjectsLoaded = null)
    {
      // The method expects to be called under the guarded main-thread lock, as the request
      // processor schedules it. Otherwise the check only logs.
      myLocks.LogAssertGuarded();
      myLogger.Trace("BuildDescriptorsAsync");

      var solutionLoaderArgs = await TryReuseSolutionLoaderArgsOrCreateNewAsync();
      if (solutionLoaderArgs is null)
      {
        myLogger.Trace("Failed to create solution loader args. Lifetime must be terminated.");
        return BuildDescriptorResult.Empty;
      }

      myLogger.Trace("Before sync started. SolutionConfig: {0}", request.SolutionConfigurationAndPlatform);
      if (beforeSyncStarted != null)
      {
        // Logger.Catch logs any exception from the callback, so a failing callback does not stop
        // the build.
        myLogger.Catch(beforeSyncStarted);
      }

      try
      {
        // The loading work runs as a MainGuard task bound to the request lifetime, so terminating
        // that lifetime cancels it.
        return await myLocks.Tasks.StartNew(lifetime, Scheduling.MainGuard, ()=>
          {
            // A fresh consumer per build collects only this run's errors. The unloaded project
            // GUIDs are passed along with it.
            var loadDiagnosticConsumer = new MyLoadDiagnosticConsumer();
            ((BackendProjectModelLoadDiagnosticConsumer) solutionLoaderArgs.LoadDiagnosticConsumer).ConsumeErrors(lifetime,loadDiagnosticConsumer,request.UnloadedProjectsGuids);

            var filter = request.ProjectFilter;
            var msBuildLogFilePath = request.TryGetLogFilePath(myLogger);
            myLogger.Trace("BuildDescriptorsAsync started. MsBuildLog path: {0}", msBuildLogFilePath);
            // Exceptions other than cancellation are logged, and the null result becomes an empty
            // change list. Cancellation still propagates out of the task.
            var projectHostChanges = Logger.CatchButOperationCanceledException(() =>
                SolutionLoader.CreateProjectDescriptors(solutionLoaderArgs, request.SolutionConfigurationAndPlatform,
                  msBuildLogFilePath, filter)) ?? EmptyList<ProjectHostChange>.Instance;
            myLogger.Trace("Projects host changes: {0}.", projectHostChanges.Count);
            myLogger.Trace("Applying project host changes");

            var descriptorsAndReferences =
              solutionLoaderArgs.BuildProjectDescriptors(lifetime, projectHostChanges,
                request.UnloadedProjectsGuids, myLogger);

            var errors = new StringBuilder();
            if (!loadDiagnosticConsumer.SolutionErrors.IsEmpty())
            {
              errors.AppendLine(loadDiagnosticConsumer.SolutionErrors.ToString());
            }

            // A project error is reported only if its GUID is not among the unloaded projects and
            // its message is not empty. For example, an error for an unloaded project is dropped.
            foreach (var (projectMark, message) in loadDiagnosticConsumer.ProjectErrors)
            {
              if (!request.UnloadedProjectsGuids.Contains(projectMark.Guid) && !message.IsEmpty())
              {
                errors.AppendLine(message.ToString());
              }
            }

            var result = new BuildDescriptorResult(errors.ToString(), descriptorsAndReferences.ToIReadOnlyList());
            myLogger.Trace("Created descriptors: {0}. Errors: {1}", result.ProjectDescriptors.Count,
              result.Errors);
            return result;
          });
      }
      catch (OperationCanceledException)
      {
        myLogger.Trace("BuildDescriptorsAsync canceled");
        // The cancellation is rethrown to the processor's handler, which turns it into an empty
        // result.
        throw;
      }
      finally
      {
        // The afterProjectsLoaded callback runs even when loading was cancelled or threw.
        myLogger.Trace("After projects loaded");
        if (afterProjectsLoaded != null)
        {
          myLogger.Catch(afterProjectsLoaded);
        }
      }
    }
  }
}
