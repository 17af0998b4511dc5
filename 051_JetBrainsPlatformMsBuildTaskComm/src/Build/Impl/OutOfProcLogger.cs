using System.Collections.Generic;
using JetBrains.Platform.MsBuild.TaskCommon.Build.BuildEvents;
using JetBrains.Util;
using Microsoft.Build.Framework;
using ILogger = Microsoft.Build.Framework.ILogger;

namespace JetBrains.Platform.MsBuild.TaskCommon.Build.Impl
{
  /// <summary>
  /// The central logger of a build session: hands the build's events to the event storage. Project starts and
  /// finishes, target starts and the Copy task's messages go for working out the results; warnings and errors
  /// always go to the user, messages only down to the importance asked for, and none without one.
  /// </summary>
  public class OutOfProcLogger : ILogger
  {
    private const string CopyTaskName = "Copy";

    private readonly JetBrains.Util.ILogger myLogger;
    private readonly MessageImportance? myImportance;
    private readonly BuildEventStorage myBuildEventStorage;

    public OutOfProcLogger(JetBrains.Util.ILogger logger, MessageImportance? importance, BuildEventStorage buildEventStorage)
    {
      myLogger = logger;
      myImportance = importance;
      myBuildEventStorage = buildEventStorage;
    }

    public void Initialize(IEventSource eventSource)
    {
      eventSource.AnyEventRaised += (sender, args) =>
      {
        foreach (var info in GetInfos(args, myImportance))
          myBuildEventStorage.AddEvent(info);
      };
    }

    public void Shutdown()
    {
      myLogger.Verbose("OutOfProcLogger shutdown");
    }

    public LoggerVerbosity Verbosity { get; set; }
    public string Parameters { get; set; }

    /// <summary>
    /// What the storage gets of one event; nothing for events that neither the results nor the user need.
    /// </summary>
    internal static IEnumerable<IBuildEventArgsInfo> GetInfos(BuildEventArgs args, MessageImportance? importance)
    {
      switch (args)
      {
        case ProjectStartedEventArgs _:
        case ProjectFinishedEventArgs _:
          yield return new BuildEventArgsInfoWithMsBuildEvent(args);
          break;
        case TargetStartedEventArgs targetStarted:
          yield return new BuildEventArgsWithTargetInfo
          {
            TargetName = targetStarted.TargetName,
            TargetId = targetStarted.BuildEventContext.TargetId,
            ProjectInstanceId = targetStarted.BuildEventContext.ProjectInstanceId
          };
          break;
        case BuildWarningEventArgs _:
        case BuildErrorEventArgs _:
          yield return new BuildEventArgsInfoImportantForUser(args);
          break;
        case BuildMessageEventArgs message:
          if (message.SenderName == CopyTaskName)
            yield return new BuildEventArgsWithCopyTaskInfo
            {
              Message = message.Message,
              TargetId = message.BuildEventContext.TargetId,
              ProjectInstanceId = message.BuildEventContext.ProjectInstanceId
            };
          // High is the lowest value, so a message is wanted when its importance is at most the one asked for.
          if (importance != null && message.Importance <= importance && message.BuildEventContext != null)
            yield return new BuildEventArgsInfoMessageForUser(args);
          break;
      }
    }
  }
}
