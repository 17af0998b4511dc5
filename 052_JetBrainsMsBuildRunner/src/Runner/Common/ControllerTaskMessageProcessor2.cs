/*
 * Receives build requests from a connection signal on any thread, queues them, and runs them on
 * the thread that calls ProcessMessages. That thread sleeps on three wait handles: exit, new
 * requests, and an exception recorded by an asynchronous build callback. Queued requests are
 * dispatched by runtime type. Init requests store project paths and global properties.
 * Project-model requests load projects and build them in parallel through the build engine.
 * Solution-builder requests submit one target through the default BuildManager, and stop requests
 * set the exit flag. Both build kinds turn events, target outputs and project instances into
 * results sent back over the connection point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using JetBrains.DataFlow;
using JetBrains.MsBuildRunner.Protocol.Connections;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.SolutionBuilder;
using JetBrains.MsBuildRunner.Runner.SolutionBuilder.BuildEvents;
using JetBrains.Platform.MsBuild.Util;
using JetBrains.Util;
using Microsoft.Build.Evaluation;
using Microsoft.Build.Execution;
using Microsoft.Build.Framework;
using ILogger = JetBrains.Util.ILogger;
using ProjectCollection = Microsoft.Build.Evaluation.ProjectCollection;

namespace JetBrains.MsBuildRunner.Runner.Common
{
  /// <summary>
  /// Any project-model or solution-builder request needs an earlier init request, because loading
  /// and building read the stored init request.
  /// </summary>
  internal class ControllerTaskMessageProcessor2
  {
    /// <summary>
    /// Guards myRequests, which the signal handler fills and ProcessMessages drains on different
    /// threads.
    /// </summary>
    private readonly object mySyncObject = new object();
    private readonly List<IBuildRequest> myRequests = new List<IBuildRequest>();
    /// <summary>
    /// Cache used only by TryLoadProject. Keys compare case-insensitively, so "C:\A.csproj" and
    /// "c:\a.csproj" map to the same loaded project.
    /// </summary>
    private readonly Dictionary<string, Project> myLoadedProjects = new Dictionary<string, Project>(StringComparer.InvariantCultureIgnoreCase);
    /// <summary>
    /// A separate lock for the exit flag, so reading ShouldExit never waits on the request queue
    /// lock.
    /// </summary>
    private readonly object mySyncShouldExit = new object();

    private readonly ILogger myLogger;
    /// <summary>
    /// Auto-reset events wake one wait and then reset themselves. Several Set calls before a wait
    /// collapse into one wake, which loses nothing because each wake drains the whole queue.
    /// </summary>
    private readonly AutoResetEvent mySyncExitEvent;
    private readonly AutoResetEvent mySyncBuildRequestsEvent;
    private bool myShouldExit;
    /// <summary>
    /// Replaced by every init request; stays null until the first one has been processed.
    /// </summary>
    private IInitRequest myInitRequest;

    private readonly IBuildEngine3 myBuildEngine3;
    private readonly BuildEventStorage myBuildEventStorage;
    private readonly BuildEventStorage2 myBuildEventStorage2;
    private readonly ControllerToExecutorTaskConnectionPoint myConnectionPoint;
    private readonly RunnerExceptionHolder myRunnerExceptionHolder;
    /// <summary>
    /// Serializes processing of project-model requests, which share myBuildEventStorage.
    /// </summary>
    private object myFilledRequestSync = new object();

    public ControllerTaskMessageProcessor2(Lifetime lifetime, IBuildEngine3 buildEngine3, BuildEventStorage buildEventStorage,
        BuildEventStorage2 buildEventStorage2, ControllerToExecutorTaskConnectionPoint connectionPoint, 
        RunnerExceptionHolder runnerExceptionHolder, ILogger logger)
    {
      myBuildEngine3 = buildEngine3;
      myBuildEventStorage = buildEventStorage;
      myBuildEventStorage2 = buildEventStorage2;
      myConnectionPoint = connectionPoint;
      myRunnerExceptionHolder = runnerExceptionHolder;
      myLogger = logger;
      mySyncExitEvent = new AutoResetEvent(false);
      mySyncBuildRequestsEvent = new AutoResetEvent(false);

      // The handler only queues the request and signals, so whatever thread raises the signal is
      // not blocked by a build.
      connectionPoint.BuildRequestSignal.Advise(lifetime, HandleBuildRequestSafety);
    }

    public bool ShouldExit
    {
      get
      {
        lock (mySyncShouldExit)
          return myShouldExit;
      }
      set
      {
        lock (mySyncShouldExit)
        {
          myShouldExit = value;

          // Setting the event wakes a blocked ProcessMessages. Assigning false also wakes it, and
          // the loop then simply goes on to process requests.
          mySyncExitEvent.Set();
        }
      }
    }

    public void ProcessMessages()
    {
      while (true)
      {
        // WaitAny returns when any one handle is signaled. The checks below test every condition
        // regardless of which handle fired.
        WaitHandle.WaitAny(new[] {mySyncExitEvent, mySyncBuildRequestsEvent, myRunnerExceptionHolder.ExceptionReceivedEvent});

        // Exit is checked before the queue, so requests still queued when exit is requested are
        // never processed.
        if (ShouldExit)
        {
          myLogger.Verbose("ShouldExit: " + ShouldExit);
          return;
        }

        // Set from the ExecuteAsync callback of a solution-builder request. The exception is
        // rethrown here so it surfaces on the thread that runs ProcessMessages, after marking
        // exit.
        if (myRunnerExceptionHolder.IsExceptionReceived)
        {
          ShouldExit = true;
          myLogger.Error(myRunnerExceptionHolder.TaskException);
          throw myRunnerExceptionHolder.TaskException;
        }

        List<IBuildRequest> outputRequests;

        lock (mySyncObject)
        {
          // Copy and clear under the lock, then process outside it, so new requests can be queued
          // while builds run.
          outputRequests = myRequests.ToList();
          myRequests.Clear();
        }

        foreach (IBuildRequest buildRequest in outputRequests)
          ProcessBuildRequest(buildRequest);
      }
    }

    private void HandleBuildRequestSafety(IBuildRequest buildRequest)
    {
      lock (mySyncObject)
      {
        myLogger.Verbose("receive build request " + buildRequest);

        myRequests.Add(buildRequest);

        // Signalled inside the lock, so the new request is in the list by the time the waiting
        // thread can take it.
        mySyncBuildRequestsEvent.Set();
      }
    }

    private void ProcessBuildRequest(IBuildRequest buildRequest)
    {
      myLogger.Verbose("proceed build request " + buildRequest);

      // The init check does not return, so an object that also implements a build request
      // interface is both stored and built. The later checks return on the first match, in the
      // order project-model, solution-builder, stop.
      var initRequest = buildRequest as IInitRequest;
      if (initRequest != null)
        ProceedInitRequest(initRequest);

      var projectModelRequestOnFilledProjects = buildRequest as IProjectModelBuildRequest;
      if (projectModelRequestOnFilledProjects != null)
      {
        // Project-model requests use the processors of the ProjectModel runner type and run one at
        // a time under this lock.
        lock (myFilledRequestSync)
        {
          ProceedFilledBuildRequest(projectModelRequestOnFilledProjects,
                                    MessageProcessorsFactory.Instance.GetTargetOutputProcessor(Starter.MsBuilderRunnerType.ProjectModel),
                                    MessageProcessorsFactory.Instance.GetProjectInstanceProcessor(Starter.MsBuilderRunnerType.ProjectModel),
                                    MessageProcessorsFactory.Instance.GetBuildEventProcessor(Starter.MsBuilderRunnerType.ProjectModel));
        }
        return;
      }

      var targetedBuildRequest = buildRequest as ISolutionBuilderBuildRequest;
      if (targetedBuildRequest != null)
      {
        // Returns right after submitting. The result is sent later from the build callback thread.
        ProcessTargetedBuildRequest(targetedBuildRequest,
                                    MessageProcessorsFactory.Instance.GetProjectInstanceProcessor(Starter.MsBuilderRunnerType.SolutionBuilder),
                                    MessageProcessorsFactory.Instance.GetBuildEventProcessor(Starter.MsBuilderRunnerType.SolutionBuilder));
        return;
      }


      var stopRequest = buildRequest as IStopRequest;
      if (stopRequest != null)
        ProceesStopRequest();
    }

    private void ProceedInitRequest(IInitRequest initRequest)
    {
      // Only this assignment affects later work; the rest of the method builds a log dump.
      myInitRequest = initRequest;
      var stringBuilder = new StringBuilder();

      stringBuilder.AppendLine("Proceed InitRequest");
      stringBuilder.AppendLine("start dump received projects");
      stringBuilder.AppendLine("received projects count " + initRequest.ProjectsWithGlobalProperties.Count);
      foreach (ProjectWithGlobalProperties property in initRequest.ProjectsWithGlobalProperties)
        stringBuilder.AppendLine(property.ProjectPath);
      stringBuilder.AppendLine("stop  dump received projects");

      stringBuilder.AppendLine("start dump loaded projects");
      stringBuilder.AppendLine("loaded projects count " + ProjectCollection.GlobalProjectCollection.LoadedProjects.Count);
      foreach (Project project in ProjectCollection.GlobalProjectCollection.LoadedProjects)
        stringBuilder.AppendLine(project.FullPath);
      stringBuilder.AppendLine("stop  dump loaded projects");
      
      stringBuilder.AppendLine("Proceed InitRequest finished");

      myLogger.Verbose(stringBuilder.ToString());
    }

    private void ProceedFilledBuildRequest(IProjectModelBuildRequest projectModelBuildRequest,
                                           ITargetOutputProcessor targetOutputProcessor, IProjectInstanceProcessor projectInstanceProcessor,
                                           IBuildEventProcessor buildEventProcessor)
    {
      myLogger.Verbose("Proceed FilledBuildRequest");
      // Parsed paths keep the order of ProjectPaths, so index i refers to the same project in
      // every per-project array below.
      var projectFilePathes = projectModelBuildRequest.ProjectPaths.Select(FileSystemPath.TryParse).ToList();
      var targets = projectModelBuildRequest.TargetsToBuild.ToArray();
      var missingTargets = new List<string>();
      var projectsCount = projectModelBuildRequest.ProjectPaths.Count;
      // Parallel arrays handed to BuildProjectFilesInParallel, one slot per project at the same
      // index.
      var targetOutputsPerProject = new IDictionary[projectsCount];
      var globalPropertiesPerProject = new IDictionary[projectsCount];

      // Loads every project before the loop reads LoadedProjects. A path absent from the init
      // request throws ArgumentException here and aborts the whole request.
      foreach (string projectPath in projectModelBuildRequest.ProjectPaths)
        TryLoadProject(projectPath);

      ICollection<Project> loadedProjects = ProjectCollection.GlobalProjectCollection.LoadedProjects;
      var toolsVersions = new string[projectsCount];

      for (var i = 0; i < projectsCount; i++)
      {
        string projectPath = projectModelBuildRequest.ProjectPaths[i];

        // Both lookups are case-insensitive, matching the cache key comparison in TryLoadProject.
        ProjectWithGlobalProperties projectWithGlobalProperties = myInitRequest.ProjectsWithGlobalProperties.FirstOrDefault(
          x => x.ProjectPath.Equals(projectPath, StringComparison.InvariantCultureIgnoreCase));

        Project project = loadedProjects.FirstOrDefault(x => x.FullPath.Equals(projectPath, StringComparison.InvariantCultureIgnoreCase));

        // One unknown project aborts the whole request. The log lists every loaded and every known
        // path so the mismatch can be found.
        if (projectWithGlobalProperties == null || project == null)
        {
          var stringBuilder = new StringBuilder();

          stringBuilder.AppendLine("Unknown project " + projectPath + ". SKIP all");
          stringBuilder.AppendLine("loaded projects:");
          foreach (Project loadedProject in loadedProjects)
            stringBuilder.AppendLine("loaded " + loadedProject.FullPath);

          foreach (ProjectWithGlobalProperties projectWithGlobalProperties2 in myInitRequest.ProjectsWithGlobalProperties)
            stringBuilder.AppendLine("projectsWithGlobalProperties " + projectWithGlobalProperties2.ProjectPath);

          myLogger.Error(stringBuilder.ToString());

          string message = string.Format("unknown project {0}", projectPath);
          throw new ArgumentException(message);
        }

        var globalProperties = new Dictionary<string, string>();

        // Union yields the init pairs first and then the per-project pairs not already present.
        // Writing through the indexer makes the last write win. Example: init Configuration=Debug
        // plus project Configuration=Release yields Configuration=Release.
        foreach (var keyValuePair in myInitRequest.GlobalProperties.Union(projectWithGlobalProperties.GlobalProperties))
          globalProperties[keyValuePair.Key] = keyValuePair.Value;

        globalPropertiesPerProject[i] = globalProperties;

        // Target names of the loaded project, compared case-insensitively against the requested
        // targets.
        var targetsList = project.Targets.Select(x => x.Key).ToList();
        var targetsToBuild = new List<string>();
        myLogger.Verbose("Targets: {0}", string.Join(", ", targetsList));
        foreach (var target in targets)
        {
          if (!targetsList.Contains(target, StringComparer.InvariantCultureIgnoreCase))
          {
            // A target missing from this project is recorded once per project that lacks it. The
            // quoted names in targetsToBuild only go to the log.
            missingTargets.Add(target);
            myLogger.Verbose("Missing target: {0}", target);
          }
          else
          {
            targetsToBuild.Add("\"" + target + "\"");
          }
        }

        var projectTargets = string.Join(";", targetsToBuild);
        // An empty table for the engine to fill with target name to output items.
        // GetTargetsBuildResult reads it later at the same index.
        targetOutputsPerProject[i] = new Hashtable();
        toolsVersions[i] = null;
        myLogger.Verbose("Finish targets: " + projectTargets);
      }

      // A target missing from any one project is dropped for all projects. Example: with targets
      // Build and GetRefs, if project A lacks GetRefs, then A and B both build only Build.
      var alltargets = new List<string>();
      foreach (string t in targets)
        if (!missingTargets.Contains(t))
          alltargets.Add(t);

      string[] finalTargets = alltargets.ToArray();

      myLogger.Verbose("Final targets: " + string.Join(", ", finalTargets));

      // Storage is initialised with the project paths before the build starts, so events raised
      // during the build can be collected for them.
      myBuildEventStorage.Init(projectFilePathes);

      // One engine call builds all projects with the same target list. Per-project global
      // properties, output tables and tools versions are matched by array index.
      bool succeeded = myBuildEngine3.BuildProjectFilesInParallel(
        projectFilePathes.Select(p => p.FullPath).ToArray(), // projectFileNames
        finalTargets, // targetNames
        globalPropertiesPerProject, // globalProperties
        targetOutputsPerProject, //  targetOutputsPerProject
        toolsVersions, // toolsVersions
        projectModelBuildRequest.UseResultsCache, //  useResultsCache
        projectModelBuildRequest.UnloadProjectsOnCompletion // unloadProjectsOnCompletion
        );
      myLogger.Verbose("before wainging allProjectsFinished");
      // The timeout is in seconds and comes from the init request. If the finish event is not
      // signalled in time, the request fails with ArgumentException and no result is sent.
      bool allProjectsFinished = myBuildEventStorage.AllProjectFinishedEvent.WaitOne(TimeSpan.FromSeconds(myInitRequest.TimeoutForFinishProjectEvents));
      myLogger.Verbose("allProjectsFinished " + allProjectsFinished);

      if (!allProjectsFinished)
      {
        string message = "Can't wait all project finished params";
        myLogger.Error(message);
        throw new ArgumentException(message);
      }

      List<IBuildEventArgsInfo> allEvents = myBuildEventStorage.GetAllEvents();
      // Orders the project-started events against the requested paths. Events the sorter could not
      // place come back in LeftEvents and are only logged.
      SortedBuildEventResult sortedBuildEventResult = BuildEventByIdSorter.Sort(projectFilePathes,
        allEvents.OfType<IBuildEventArgsInfoWithMsBuildEvent>().Select(x => x.BuildEventArgs).OfType<ProjectStartedEventArgs>().ToList(), myLogger);
      // Filled from the sorted project-started events, this storage maps a project instance id to
      // its project file path.
      var projectInstanceIdStorage = new ProjectInstanceIdStorage(projectFilePathes);
      var events = new Dictionary<FileSystemPath, IBuildEventProcessingResult>();

      var sbEvents = new StringBuilder();
      sbEvents.AppendLine("events start");
      foreach (ProjectStartedEventArgs sortedEvent in sortedBuildEventResult.SortedEvents)
      {
        sbEvents.AppendLine(BuildEventArgsToStringConverter.GetPresentableString(sortedEvent));
        projectInstanceIdStorage.AddBuildEvent(sortedEvent);
      }
      if (sortedBuildEventResult.LeftEvents.Any())
        myLogger.Error("Unsorted events left: {0}", string.Join(", ", sortedBuildEventResult.LeftEvents.Select(e => e.Message)));

      sbEvents.AppendLine("events stop");

      myLogger.Verbose(sbEvents.ToString());

      string dump = projectInstanceIdStorage.Dump();

      myLogger.Verbose(dump);

      myLogger.Verbose("start process events");

      // perprojects
      var eventsPerProjects = new Dictionary<FileSystemPath, IList<IBuildEventArgsInfo>>();
      // Groups every collected event under its project path. Events whose instance id maps to no
      // project are skipped and logged.
      foreach (IBuildEventArgsInfo eventArgsInfo in allEvents)
      {
        FileSystemPath projectPath = projectInstanceIdStorage.GetProject(eventArgsInfo.ProjectInstanceId);
        myLogger.Verbose("{0} {1}", eventArgsInfo, projectPath);
        if (projectPath == null || projectPath.IsEmpty)
        {
          myLogger.Verbose("NULL PROJECT FILE on event {0}", eventArgsInfo);
          continue;
        }

        if (!eventsPerProjects.ContainsKey(projectPath))
          eventsPerProjects[projectPath] = new List<IBuildEventArgsInfo>();

        eventsPerProjects[projectPath].Add(eventArgsInfo);
      }

      // Runs the event processor once per project. A null result leaves that project out of
      // events, so its BuildEventsResult later carries null.
      foreach (var projectEvent in eventsPerProjects)
      {
        IBuildEventProcessingResult buildEventHandlingResult = buildEventProcessor.Process(projectEvent.Value, projectEvent.Key);
        if (buildEventHandlingResult != null)
          events[projectEvent.Key] = buildEventHandlingResult;
      }

      myLogger.Verbose("stop process events");

      var eventDump = new StringBuilder();
      eventDump.AppendLine("some start");
      foreach (var eventsPerProject in events)
      {
        // Joining a one-element array just yields that result's ToString.
        var eventString = string.Format("Project {0}. Results: {1}",
                                        eventsPerProject.Key, string.Join("; ", new object[] {eventsPerProject.Value}));
        eventDump.AppendLine(eventString);
      }
      eventDump.AppendLine("some stop");
      myLogger.Verbose(eventDump.ToString());

      myLogger.Verbose("succeeded " + succeeded);

      var projectResults = new List<ProjectBuildResult>();
      for (var i = 0; i < projectsCount; i++)
      {
        FileSystemPath projectFilePath = projectFilePathes[i];

        var targetOutputsHashTable = targetOutputsPerProject[i];
        // A project no longer in the global collection gets no entry, so ProjectBuildResults can
        // hold fewer items than ProjectPaths.
        Project project = ProjectCollection.GlobalProjectCollection.GetLoadedProjects(projectFilePath.FullPath).FirstOrDefault();
        if (project != null)
        {
          var projectInstance = BuildManager.DefaultBuildManager.GetProjectInstanceForBuild(project);

          TargetsBuildResult targetsBuildResult = GetTargetsBuildResult(i, targetOutputsHashTable, projectFilePath, projectModelBuildRequest.BuildRequestContext,
            targetOutputProcessor);

          ProjectInstanceResult projectInstanceResult = GetProjectInstanceResult(projectModelBuildRequest.BuildRequestContext, projectInstance,
            projectInstanceProcessor);

          BuildEventsResult buildEventsResult = GetBuildEventsResult(projectFilePath, events);

          var projectResult = new ProjectBuildResult
                              {
                                ProjectInstanceResult = projectInstanceResult,
                                ProjectFileName = projectFilePath.FullPath,
                                TargetBuildResult = targetsBuildResult,
                                BuildEventsResult = buildEventsResult,
                              };

          projectResults.Add(projectResult);
        }
      }

      // Suceeded is the engine's overall return value, not a per-project outcome; ErrorMessage
      // stays empty even when it is false.
      var res = new ProjectModelBuildResult
                {
                  Id = projectModelBuildRequest.Id,
                  Suceeded = succeeded,
                  ErrorMessage = string.Empty,
                  ProjectBuildResults = projectResults
                };

      myLogger.Verbose("BuildResult: " + res);
      // Send failures are only logged here, unlike SendBuildResult, which rethrows.
      try
      {
        myConnectionPoint.Send(res);
      }
      catch (Exception e)
      {
        myLogger.Error(e);
      }
      myLogger.Verbose("finish handle");
    }

    private void ProcessTargetedBuildRequest(ISolutionBuilderBuildRequest request, IProjectInstanceProcessor projectInstanceProcessor,
                                             IBuildEventProcessor buildEventProcessor)
    {
      myLogger.Verbose("SolutionBuilderBuildRequest: {0}", request);

      FileSystemPath projectFilePath = FileSystemPath.TryParse(request.ProjectPath);
      // The cache key is the parsed FullPath string, which may differ in form from the path a
      // project-model request used for the same file.
      Project project = TryLoadProject(projectFilePath.FullPath);

      BuildManager buildManager = BuildManager.DefaultBuildManager;
      ProjectInstance projectInstance = buildManager.GetProjectInstanceForBuild(project);
      // Exactly one target, request.TargetToBuild, is built on the instance taken from the loaded
      // project.
      var buildRequestData = new BuildRequestData(projectInstance, new[] { request.TargetToBuild });
      BuildSubmission submission = buildManager.PendBuildRequest(buildRequestData);

      var projectWithEvents = new ProjectWithEvents(projectFilePath.FullPath);
      // Registered before the submission starts, so events raised early in the build are captured
      // for this project.
      myBuildEventStorage2.AddProjectForListening(projectWithEvents);

      // The callback runs on a build thread. Any exception, including a send failure, is stored in
      // the holder, which wakes ProcessMessages and makes it rethrow.
      submission.ExecuteAsync(submission1 =>
                              {
                                try
                                {
                                  HandleSubmissionFinished(request, projectInstanceProcessor, buildEventProcessor, projectWithEvents, projectFilePath,
                                                           projectInstance, submission1);
                                }
                                catch (Exception ex)
                                {
                                  myRunnerExceptionHolder.SetException(ex);
                                }
                              }, null);
    }

    private void HandleSubmissionFinished(ISolutionBuilderBuildRequest request, IProjectInstanceProcessor projectInstanceProcessor, IBuildEventProcessor buildEventProcessor,
                                          ProjectWithEvents projectWithEvents, FileSystemPath projectFilePath, ProjectInstance projectInstance, BuildSubmission submission)
    {
      myLogger.Verbose("Before wait for request in thread{0}: {1}", Thread.CurrentThread.ManagedThreadId, request);
      // Waits at most one minute for the project's event handle. On timeout a failure result is
      // sent instead of the build result.
      bool waitResult = WaitHandle.WaitAll(new[] { projectWithEvents.WaitHandle }, TimeSpan.FromMinutes(1));
      if (!waitResult)
      {
        HandleWaitEventFailed(request);
        return;
      }

      myLogger.Verbose("After wait for request: {0}", request);

      IBuildEventProcessingResult processingResult = buildEventProcessor.Process(projectWithEvents.Args, projectFilePath);
      // The solution-builder path passes a null request context to the instance processor.
      ProjectInstanceResult instanceResult = GetProjectInstanceResult(null, projectInstance, projectInstanceProcessor);

      var buildEventsResult = new BuildEventsResult
                              {
                                BuildEventProcessingResult = processingResult,
                              };

      var projectResult = new ProjectBuildResult
                          {
                            ProjectInstanceResult = instanceResult,
                            ProjectFileName = projectFilePath.FullPath,
                            BuildEventsResult = buildEventsResult,
                          };

      var res = new SolutionBuilderBuildResult
                {
                  Id = request.Id,
                  Suceeded = submission.BuildResult.OverallResult == BuildResultCode.Success,
                  ErrorMessage = string.Empty,
                  ProjectBuildResult = projectResult
                };

      myLogger.Verbose("BuildResult: {0}", res);
      SendBuildResult(res);
    }

    /// <summary>
    /// Sends a failed SimpleBuildResult whose message names the request, so the controller still
    /// gets an answer for its Id.
    /// </summary>
    private void HandleWaitEventFailed(ISolutionBuilderBuildRequest request)
    {
      string message = string.Format("Can't receive project finished event: {0}", request);
      myLogger.Verbose(message);

      var simpleBuildResult = new SimpleBuildResult
                              {
                                Id = request.Id,
                                Suceeded = false,
                                ErrorMessage = message
                              };
      myLogger.Verbose("BuildResult failed: {0}", simpleBuildResult);
      SendBuildResult(simpleBuildResult);
    }

    /// <summary>
    /// Logs and rethrows. In the submission callback the rethrown exception ends up in the
    /// exception holder.
    /// </summary>
    private void SendBuildResult(IBuildResult res)
    {
      try
      {
        myConnectionPoint.Send(res);
      }
      catch (Exception e)
      {
        myLogger.Error(e);
        throw;
      }
    }

    private void ProceesStopRequest()
    {
      myLogger.Verbose("Procees StopRequest");
      // Only sets the flag. ProcessMessages returns on its next check, after the rest of the
      // current batch has been processed.
      ShouldExit = true;
    }

    private Project TryLoadProject(string projectPath)
    {
      Project loadedProject;
      // A cached project is returned without reloading. A cache miss loads the project into the
      // global collection with freshly merged properties.
      if (myLoadedProjects.TryGetValue(projectPath, out loadedProject) && myLoadedProjects.ContainsKey(projectPath))
        return loadedProject;

      // Paths are looked up case-insensitively in the init request. An unknown path throws
      // ArgumentException before anything is loaded.
      ProjectWithGlobalProperties projectWithGlobalProperties =
        myInitRequest.ProjectsWithGlobalProperties.FirstOrDefault(x => x.ProjectPath.Equals(projectPath, StringComparison.InvariantCultureIgnoreCase));
      if (projectWithGlobalProperties == null)
      {
        string message = string.Format("unknown project {0}", projectPath);
        throw new ArgumentException(message);
      }

      // Init properties are written first and per-project ones second, so a per-project value
      // replaces an init value with the same key.
      var globalPropertiesForLoading = new Dictionary<string, string>();
      myInitRequest.GlobalProperties.ForEach(x => globalPropertiesForLoading[x.Key] = x.Value);
      projectWithGlobalProperties.GlobalProperties.ForEach(x => globalPropertiesForLoading[x.Key] = x.Value);

      myLogger.Verbose("Load project " + projectPath);
      // Loads into the global collection with the init request's tools version.
      // ProceedFilledBuildRequest later finds the project there by full path.
      Project newProject = ProjectCollection.GlobalProjectCollection.LoadProject(projectPath, globalPropertiesForLoading, myInitRequest.ToolsVersion);
      myLoadedProjects[projectPath] = newProject;

      return newProject;
    }

    /// <summary>
    /// i is used only for the log line. The method turns the engine's output table into a typed
    /// dictionary for the target output processor.
    /// </summary>
    private TargetsBuildResult GetTargetsBuildResult(int i, IDictionary targetOutputs, FileSystemPath projectFilePath,
                                                     IBuildRequestContext buildRequestContext, ITargetOutputProcessor targetOutputProcessor)
    {
      var sb = new StringBuilder();

      sb.AppendFormat("Project index = {0};", i);
      var taskItemOutputs = new Dictionary<string, ITaskItem[]>();
      // Enumerating an IDictionary yields DictionaryEntry items. The type test skips anything
      // else, and entries with a null key or value are dropped.
      foreach (object key in targetOutputs)
      {
        if (!(key is DictionaryEntry))
          continue;

        var pair = (DictionaryEntry)key;
        if (pair.Key == null || pair.Value == null)
          continue;

        string pairKey = pair.Key.ToString();
        // Only ITaskItem[] values reach the processor. Any other value type is logged and left out
        // of taskItemOutputs.
        var pairValue = pair.Value as ITaskItem[];
        if (pairValue == null)
        {
          string notITaskItem = pair.Value.ToString();
          sb.AppendFormat("{0} = null {1}; ", pairKey, notITaskItem);
          continue;
        }
        taskItemOutputs[pairKey] = pairValue;
        var itemsText = new StringBuilder();
        foreach (ITaskItem p in pairValue)
          itemsText.AppendFormat("{0}, ", p);

        sb.AppendFormat("{0} = count {1}, not null {2}; ", pairKey, pairValue.Count(), itemsText);
      }

      ITargetOutputProcessingResult targetResult = targetOutputProcessor.Process(projectFilePath, taskItemOutputs, buildRequestContext);

      var targetsBuildResult = new TargetsBuildResult
                               {
                                 TargetOutputProcessingResults = targetResult,
                               };
      myLogger.Verbose(sb.ToString());
      return targetsBuildResult;
    }

    private ProjectInstanceResult GetProjectInstanceResult(IBuildRequestContext buildRequestContext, ProjectInstance projectInstance,
                                                           IProjectInstanceProcessor projectInstanceProcessor)
    {
      IProjectInstanceProcessingResult projectInstanceHandling = projectInstanceProcessor.Process(projectInstance, buildRequestContext);

      var projectInstanceResult = new ProjectInstanceResult
                                  {
                                    ProjectInstanceProcessingResult = projectInstanceHandling,
                                  };
      return projectInstanceResult;
    }

    /// <summary>
    /// TryGetValue leaves the result null for a project with no processed events, and that null is
    /// placed in the returned BuildEventsResult.
    /// </summary>
    private static BuildEventsResult GetBuildEventsResult(FileSystemPath projectFilePath,
                                                          Dictionary<FileSystemPath, IBuildEventProcessingResult> eventsPerProjects)
    {
      IBuildEventProcessingResult buildEventProcessingResult;
      eventsPerProjects.TryGetValue(projectFilePath, out buildEventProcessingResult);

      return new BuildEventsResult
             {
               BuildEventProcessingResult = buildEventProcessingResult
             };
    }
  }
}
