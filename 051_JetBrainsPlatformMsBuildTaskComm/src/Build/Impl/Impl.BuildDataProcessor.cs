/*
 * Reduces the build event infos collected for one project into a BuildDataResult. Process sorts
 * the infos by kind in one pass: user-facing events, a map from target id to name, and copy-task
 * messages. It then turns warnings and errors into RdBuildEvents and resolves copy messages
 * against the finished target map into deduplicated copy results. Because copy infos are buffered
 * until the loop ends, a copy message can be resolved even when its target info arrives later in
 * the sequence.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Platform.MsBuild.TaskCommon.Build.BuildEvents;
using JetBrains.Platform.MsBuildModel;
using JetBrains.Util;
using Microsoft.Build.Framework;
using ILogger = JetBrains.Util.ILogger;

namespace JetBrains.Platform.MsBuild.TaskCommon.Build.Impl
{
  public class BuildDataProcessor
  {
    readonly CopyTaskParser myCopyTaskParser;
    readonly ILogger myLogger;

    public BuildDataProcessor(ILogger logger)
    {
      myLogger = logger;
      myCopyTaskParser = new CopyTaskParser(logger);
    }

    [NotNull]
    public BuildDataResult Process(
      [NotNull] IEnumerable<IBuildEventArgsInfo> allInfos,
      FileSystemPath realProjectFileName)
    {
      var allInfosForUser = new List<IBuildEventArgsInfoForUser>();
      var targetIdToName = new Dictionary<int, string>();
      var buildEventArgsWithCopyTaskInfos = new List<BuildEventArgsWithCopyTaskInfo>();

      foreach (var eventArgsInfo in allInfos)
      {
        myLogger.Verbose("::Process event: {0}", eventArgsInfo);

        // The checks run in order, so an info is assigned to the first kind it matches; infos
        // matching none of the three kinds are dropped.
        var userInfo = eventArgsInfo as IBuildEventArgsInfoForUser;
        if (userInfo != null)
        {
          allInfosForUser.Add(userInfo);
          continue;
        }

        var targetInfo = eventArgsInfo as BuildEventArgsWithTargetInfo;
        if (targetInfo != null)
        {
          // A later info with the same target id overwrites the earlier name.
          targetIdToName[targetInfo.TargetId] = targetInfo.TargetName;
          continue;
        }

        var copyTaskInfo = eventArgsInfo as BuildEventArgsWithCopyTaskInfo;
        if (copyTaskInfo != null)
        {
          buildEventArgsWithCopyTaskInfos.Add(copyTaskInfo);
          continue;
        }
      }

      var events = GetBuildEvents(realProjectFileName, allInfosForUser);
      var outputEvents = GetOutputEvents(realProjectFileName, allInfosForUser);
      var taskResults = GetCopyTaskResults(
        realProjectFileName,
        buildEventArgsWithCopyTaskInfos,
        targetIdToName);

      return new BuildDataResult(outputEvents, events, taskResults.ToList());
    }

    [NotNull]
    private List<RdBuildOutputEvent> GetOutputEvents(
      FileSystemPath realProjectFileName,
      [NotNull] List<IBuildEventArgsInfoForUser> allInfosForUser)
    {
      return new List<RdBuildOutputEvent>();
    }

    [NotNull]
    private List<RdBuildEvent> GetBuildEvents(
      FileSystemPath realProjectFileName,
      [NotNull] List<IBuildEventArgsInfoForUser> allInfosForUser)
    {
      var events = new List<RdBuildEvent>();
      // Without a project path no events are produced, even if warnings or errors were collected.
      if (realProjectFileName.IsEmpty)
        return events; // cannot output events without target project

      var projectPath = realProjectFileName.FullPath;
      foreach (var eventArgsInfo in allInfosForUser)
      {
        // Only warnings and errors produce an event; other args return null and are skipped.
        var buildEvent = TryGetBuildEvent(eventArgsInfo.BuildEventArgs, projectPath);
        if (buildEvent != null)
          events.Add(buildEvent);
      }
      return events;
    }

    [NotNull]
    private JetHashSet<RdCopyTaskResult> GetCopyTaskResults(
      FileSystemPath realProjectFileName,
      [NotNull] [ItemNotNull] List<BuildEventArgsWithCopyTaskInfo> buildEventArgsWithCopyTaskInfos,
      [NotNull] Dictionary<int, string> targetIdToNames)
    {
      // The set collapses copy results that compare equal, and the log line records whether each
      // one was added or skipped as a duplicate.
      var copyTaskResults = new JetHashSet<RdCopyTaskResult>();
      foreach (var info in buildEventArgsWithCopyTaskInfos)
      {
        // check target Id containance
        if (!targetIdToNames.ContainsKey(info.TargetId))
          continue;

        var targetName = targetIdToNames[info.TargetId];
        // The parser returns null for messages it cannot read; those are ignored.
        var fileCopyInfo = myCopyTaskParser.TryParseFromCopyTaskMessage(
          targetName,
          info.Message,
          realProjectFileName);

        if (fileCopyInfo != null)
        {
          var result = copyTaskResults.Add(fileCopyInfo);
          myLogger.Verbose("{0} {1}", result ? "added" : "skipped", fileCopyInfo);
        }
      }
      return copyTaskResults;
    }

    [CanBeNull]
    public static RdBuildEvent TryGetBuildEvent(
      BuildEventArgs eventArgs, string projectPath)
    {
      // Warnings and errors are mapped with the same fields, including file, subcategory, line and
      // column range, and code; the trailing as cast yields null for anything that is not an
      // RdBuildEvent.
      return eventArgs.Switch(
        (BuildWarningEventArgs args) =>
          new RdBuildEvent(RdBuildEventType.Warning,
            args.Message, projectPath,
            args.File, args.Subcategory,
            args.LineNumber, args.EndLineNumber,
            args.ColumnNumber, args.EndColumnNumber,
            args.Code)
        ).Switch(
        (BuildErrorEventArgs args) =>
          new RdBuildEvent(RdBuildEventType.Error,
            args.Message, projectPath,
            args.File, args.Subcategory,
            args.LineNumber, args.EndLineNumber,
            args.ColumnNumber, args.EndColumnNumber,
            args.Code)
        ) as RdBuildEvent;
    }

    /// <summary>
    /// The constructor takes output events first, then events, then copy results, which differs
    /// from the order the fields are declared in.
    /// </summary>
    public class BuildDataResult
    {
      public List<RdBuildEvent> Events;
      public List<RdCopyTaskResult> CopyTaskResults;
      public List<RdBuildOutputEvent> BuildOutputEvents;

      public BuildDataResult(
        List<RdBuildOutputEvent> buildOutputEvents,
        List<RdBuildEvent> events,
        List<RdCopyTaskResult> copyTaskResults)
      {
        BuildOutputEvents = buildOutputEvents;
        Events = events;
        CopyTaskResults = copyTaskResults;
      }
    }
  }
}
