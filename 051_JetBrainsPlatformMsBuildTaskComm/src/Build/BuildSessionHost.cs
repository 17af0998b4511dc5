/*
 * Runs MSBuild builds on behalf of a protocol session. The constructor sets up the loggers, opens
 * one BuildManager build for the session's lifetime, and starts a background task that drains
 * BuildEventStorage. It then registers a BeginBuild handler that turns each RdBuildRequest into a
 * pending submission with its own RdTask. When a submission finishes, HandleSubmissionFinished
 * waits for the project's events to be collected and processes them with BuildDataProcessor before
 * setting the task. Failures at each stage become an unsuccessful RdBuildResult rather than an
 * exception on the protocol.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;
using JetBrains.DataFlow;
using JetBrains.Platform.MsBuild.TaskCommon.Build.BuildEvents;
using JetBrains.Platform.MsBuild.TaskCommon.ProjectModel;
using JetBrains.Platform.MsBuildModel;
using JetBrains.Platform.RdFramework.Base;
using JetBrains.Platform.RdFramework.Tasks;
using JetBrains.Platform.RdFramework.Util;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Microsoft.Build.Execution;
using Microsoft.Build.Framework;
using Microsoft.Build.Logging;
using ILogger = Microsoft.Build.Framework.ILogger;

namespace JetBrains.Platform.MsBuild.TaskCommon.Build
{
  public class BuildSessionHost : MsBuildSession
  {
    [NotNull] private readonly JetBrains.Util.ILogger myLogger;
    [NotNull] private readonly ProjectsManager myProjectManager;
    [NotNull] private readonly RdBuildSessionContext myContext;
    [NotNull] private readonly BuildEventStorage myBuildEventStorage;
    [NotNull] private readonly Impl.BuildDataProcessor myBuildDataProcessor;
    [NotNull] private readonly BuildManager myBuildManager = new BuildManager();

    public BuildSessionHost([NotNull] BuildSession protocolSession)
    {
      myLogger = Logger.GetLogger("Build");

      myLogger.Verbose("BuildSessionHost created");
      myLogger.Verbose("{0}", protocolSession.PrintToString(20));

      myContext = protocolSession.Context;
      myProjectManager = new ProjectsManager(new ProjectCollectionFactory(protocolSession.ToolsetContext));
      myBuildEventStorage = new BuildEventStorage(myLogger, protocolSession.RealtimeOutputEvents, protocolSession.RealtimeEvents);
      myBuildDataProcessor = new Impl.BuildDataProcessor(myLogger);

      // None means no message filtering here; other values are converted to MessageImportance by
      // name, so an Rd name with no match would make Enum.Parse throw.
      MessageImportance? importance = myContext.MessageImportance != RdMessageImportance.None
        ? (MessageImportance?) Enum.Parse(typeof(MessageImportance), myContext.MessageImportance + "")
        : null;

      // The same logger instance serves both modes: it is attached directly in the old log mode
      // and becomes the central logger of the forwarding record in the new mode.
      var logger = new Impl.OutOfProcLogger(myLogger, importance, myBuildEventStorage);
      var listOfLoggers = new List<ILogger>();
      if (!myContext.NewLogMode)
        listOfLoggers.Add(logger);
      var listOfForwardingLoggers = new List<ForwardingLoggerRecord>();
      // In new log mode the forwarding logger type is chosen from the importance setting, so
      // filtering happens on the build nodes before events reach the central logger.
      if (myContext.NewLogMode)
      {
        Type type;
        switch (myContext.MessageImportance)
        {
          case RdMessageImportance.None:
            type = typeof(Impl.ForwardingLoggeWithoutMessages);
            break;
          case RdMessageImportance.High:
            type = typeof(Impl.ForwardingLoggerWithHighImportance);
            break;
          case RdMessageImportance.Normal:
            type = typeof(Impl.ForwardingLoggerWithNormalImportance);
            break;
          case RdMessageImportance.Low:
            type = typeof(Impl.ForwardingLoggerWithLowImportance);
            break;
          default:
            // An importance value outside the four handled cases aborts construction of the host.
            throw new ArgumentOutOfRangeException();
        }

        // The description loads the forwarding logger by type name from this assembly's location,
        // with Quiet verbosity.
        ForwardingLoggerRecord forwardingLoggerRecord = new ForwardingLoggerRecord(logger, new LoggerDescription(type.FullName, null, type.Assembly.Location, null, LoggerVerbosity.Quiet));
        listOfForwardingLoggers.Add(forwardingLoggerRecord);
      }
      if (myContext.LogToFile)
      {
        // The file logger's verbosity is also converted by enum name, e.g. an Rd value named
        // Detailed maps to LoggerVerbosity.Detailed.
        var verbosity = (LoggerVerbosity) Enum.Parse(typeof(LoggerVerbosity), myContext.FileLoggerVerbosity + "");
        var parameters = "logfile=" + myContext.FileLoggerPath;
        var logFile = new FileLogger {Parameters = parameters, Verbosity = verbosity};
        listOfLoggers.Add(logFile);
      }
      // BeginBuild must come before any PendBuildRequest call, so it runs here, before the
      // BeginBuild handler is registered below.
      myBuildManager.BeginBuild(new BuildParameters {Loggers = listOfLoggers, MaxNodeCount = myContext.NodeCount, ForwardingLoggers = listOfForwardingLoggers});
      var task = Task.Factory.StartNew(myBuildEventStorage.ProceedArgs);
      // The continuation only logs normal completion or cancellation; only a fault is reported to
      // the client, with every inner exception joined into one message.
      task.ContinueWith(t =>
      {
        myLogger.Verbose("TASK DEAD: {0} {1} {2} {3}", t.IsCanceled, t.IsCompleted, t.IsFaulted, t.Exception);
        if (!t.IsFaulted)
          return;

        if (t.Exception != null)
        {
          var exceptions = t.Exception.InnerExceptions;
          var sb = new StringBuilder();
          foreach (var ex in exceptions)
            sb.AppendLine(ex.AsString());

          protocolSession.UnexpectedException.Fire(sb.ToString());
        }
        else
          protocolSession.UnexpectedException.Fire("Task fault with Exception==NULL");
      });

      // Each call returns a fresh RdTask at once; it is set later, from the submission callback or
      // the failure paths.
      protocolSession.BeginBuild.Set((Lifetime lt, RdBuildRequest req) =>
      {
        var rdTask = new RdTask<RdBuildResult>();
        myLogger.Trace("Protocol. request: {0}", req.PrintToString());
        ForEachRequest(req, rdTask);

        return rdTask;
      }); // begin build [projectData, RdTask]
    }

    /// <summary>
    /// Catches failures thrown synchronously while loading or queuing the project and answers with
    /// a failed result carrying only the exception message.
    /// </summary>
    private void ForEachRequest([NotNull] RdBuildRequest request, RdTask<RdBuildResult> rdTask)
    {
      try
      {
        BuildProject(request, rdTask);
      }
      catch (Exception ex)
      {
        myLogger.Error(ex);
        var rdBuildResult = new RdBuildResult(false, ex.Message, null, new List<RdProjectItem>(), new List<RdBuildEvent>(), new List<RdBuildOutputEvent>(), new List<RdCopyTaskResult>());
        myLogger.Trace("Protocol. responce: {0}", rdBuildResult.PrintToString());
        rdTask.Set(rdBuildResult);
      }
    }

    private void BuildProject([NotNull] RdBuildRequest request, RdTask<RdBuildResult> rdTask)
    {
      myLogger.Verbose("Start build project {0}", request.Path);
      // An unparsable path fails the request without touching MSBuild.
      var fileName = FileSystemPath.TryParse(request.Path);
      if (fileName.IsEmpty)
      {
        var result = OnBuildFailed(request, string.Format("Can't parse project file path '{0}'", request.Path));
        rdTask.Set(result);
        return;
      }

      // Session-wide properties are applied first and request properties override them, e.g.
      // context Configuration=Debug plus request Configuration=Release gives Release; a duplicate
      // name in the context list makes ToDictionary throw, which ForEachRequest turns into a
      // failed result.
      var properties = myContext.Properties.ToDictionary(x => x.Name, x => x.Value);
      foreach (var inputProperty in request.Properties)
        properties[inputProperty.Name] = inputProperty.Value;

      var project = myProjectManager.Load(fileName, properties);
      var projectInstance = myProjectManager.LoadProjectInstance(project, fileName, properties);

      foreach (var s in myContext.PropertiesToEvaluate)
        projectInstance.ExpandString(s);

      // Every request builds the single target named in the session context.
      var data = new BuildRequestData(projectInstance, new[] {myContext.Target});
      var submission = myBuildManager.PendBuildRequest(data);

      var projectWithEvents = new ProjectWithEvents(request.Id, fileName, project, projectInstance);
      // The project is registered with the event storage before the submission executes, so events
      // from its build can be attributed to it.
      myBuildEventStorage.AddProjectForListening(projectWithEvents);

      // Success is taken from the submission's OverallResult when the callback runs, separately
      // from the event processing that follows.
      submission.ExecuteAsync(delegate { HandleSubmissionFinished(request, projectWithEvents, submission.BuildResult.OverallResult == BuildResultCode.Success, rdTask); }, null);
    }

    void HandleSubmissionFinished(RdBuildRequest request, ProjectWithEvents projectWithEvents, bool succeeded, RdTask<RdBuildResult> rdTask)
    {
      try
      {
        // wait until receive SubmissionFinished event
        myLogger.Verbose("Before wait for request in thread {0}: {1}", Thread.CurrentThread.ManagedThreadId, request);
        // Waits at most one minute for the project's wait handle; on timeout the request fails and
        // no collected events are processed.
        var maxWaiting = TimeSpan.FromMinutes(1);
        var receivedEvents = projectWithEvents.WaitHandle.WaitOne(maxWaiting);
        if (!receivedEvents)
        {
          // unable to receive project finished event
          var error = string.Format("Can't receive project finished event {0}", request.Path);
          var result = OnBuildFailed(request, error);
          rdTask.Set(result);
          return;
        }

        myLogger.Verbose("After wait for request {0}", request.Path);
        var buildDataResult = myBuildDataProcessor.Process(projectWithEvents.Args, projectWithEvents.ProjectFile);

        // Item extraction works on the bound model of the evaluated project and its instance.
        var msBuildProject = Bindings.Bind(projectWithEvents.Project, projectWithEvents.ProjectInstance);
        var buildResult = new RdBuildResult(
          succeeded,
          string.Empty,
          Impl.CopyTaskGlobalPropertiesBuilder.GetCopyTaskGlobalProperties(projectWithEvents.ProjectInstance),
          Impl.AppropriateProjectItemsExtractor.GetItems(msBuildProject),
          buildDataResult.Events,
          buildDataResult.BuildOutputEvents,
          buildDataResult.CopyTaskResults);

        myLogger.Verbose("Build completed for project {0}", request.Path);

        myLogger.Trace("Protocol. responce: {0}", buildResult.PrintToString());
        rdTask.Set(buildResult);
      }
      catch (Exception ex)
      {
        // Unlike ForEachRequest, this path reports the full exception text from AsString, not just
        // the message.
        RdBuildResult result = OnBuildFailed(request, ex.AsString());
        myLogger.Trace("Protocol. responce: {0}", result.PrintToString());
        rdTask.Set(result);
      }
    }

    /// <summary>
    /// Produces the same empty failed shape as ForEachRequest: null global properties and empty
    /// item, event, output and copy lists.
    /// </summary>
    private RdBuildResult OnBuildFailed(RdBuildRequest request, string message)
    {
      myLogger.Verbose("Build failed for project {0} with {1}", request.Path, message);
      return new RdBuildResult(false, message, null, new List<RdProjectItem>(), new List<RdBuildEvent>(), new List<RdBuildOutputEvent>(), new List<RdCopyTaskResult>());
    }
  }
}
