/*
 * Turns MSBuild events for one project into data for transmission: bug entries from user-facing
 * events and records of files that the Copy task handled. TryGetFilteredArgsInfo takes one event
 * and asks BuildEventArgsFilter for up to two infos; Process then takes the collected infos,
 * converts user infos with GetBugFromEvent, and matches copy infos to target names by target ID.
 * ParseFromCopyTaskMessage recognizes three Copy log message forms, resolves their paths against
 * the project directory and reads both files' modification times. Copy results are deduplicated by
 * target name and file pair.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.Common;
using JetBrains.MsBuildRunner.Protocol.TransmittingData.SolutionBuilder;
using JetBrains.MsBuildRunner.Runner.Common;
using JetBrains.MsBuildRunner.Runner.SolutionBuilder.BuildEvents;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Microsoft.Build.Framework;
using ILogger = JetBrains.Util.ILogger;
using MessageImportance = JetBrains.MsBuildRunner.Runner.Common.MessageImportance;

namespace JetBrains.MsBuildRunner.Runner.SolutionBuilder
{
  public class DummyBuildEventProcessor : IBuildEventProcessor
  {
    private readonly ILogger myLogger;

    public DummyBuildEventProcessor()
    {
      myLogger = Logger.GetLogger(GetType());
    }

    /// <summary>
    /// The two filter calls are independent, so one event can yield none, one or both infos: one
    /// meant for the user and one for internal calculation.
    /// </summary>
    public IEnumerable<IBuildEventArgsInfo> TryGetFilteredArgsInfo(BuildEventArgs buildEvent, MessageImportance applicableImportance)
    {
      var allInfos = new List<IBuildEventArgsInfo>();

      var buildEventArgsInfo = BuildEventArgsFilter.TryGetApplicableForUserArgsInfo(buildEvent, applicableImportance);
      if (buildEventArgsInfo != null)
        allInfos.Add(buildEventArgsInfo);

      var info = BuildEventArgsFilter.TryGetApplicableForInternalCalculationArgsInfo(buildEvent);
      if (info != null)
      {
        allInfos.Add(info);
      }

      return allInfos;
    }

    /// <summary>
    /// Sorts the infos by kind in one pass before building anything, so every target name is known
    /// before a copy info is looked up; target and copy infos are matched only when they arrive in
    /// the same call.
    /// </summary>
    public IBuildEventProcessingResult Process(IEnumerable<IBuildEventArgsInfo> allInfos, FileSystemPath realProjectFileName)
    {
      var result = new BuilderEventProcessingResult();

      var userInfos = new List<IBuildEventArgsInfoForUser>();
      var targetNameByTargetId = new Dictionary<int, string>();
      var innerInfos = new List<BuildEventArgsWithCopyTaskInfo>();

      foreach (var info in allInfos)
      {
        var infoForUser = info as IBuildEventArgsInfoForUser;
        if (infoForUser != null)
        {
          userInfos.Add(infoForUser);
          // A user-facing info is never also examined as a target or copy info, and infos of no
          // known kind are skipped.
          continue;
        }

        var targetInfo = info as BuildEventArgsWithTargetInfo;
        if (targetInfo != null)
        {
          // A repeated target ID keeps the last name seen.
          targetNameByTargetId[targetInfo.TargetId] = targetInfo.TargetName;
          continue;
        }

        var copyTaskInfo = info as BuildEventArgsWithCopyTaskInfo;
        if (copyTaskInfo != null)
        {
          innerInfos.Add(copyTaskInfo);
          continue;
        }
      }

      var bugInfoTransmittingDatas = new BugInfoTransmittingDatas();
      foreach (var info in userInfos)
      {
        var bug = GetBugFromEvent(info.BuildEventArgs, realProjectFileName);
        if (bug != null)
          bugInfoTransmittingDatas.Datas.Add(bug);
      }
      result.BugInfoTransmittingDatas = bugInfoTransmittingDatas;

      var copyTaskResults = new CopyTasksResults();
      // The set removes duplicates by target name plus source and destination path; the first
      // occurrence is kept and later ones are only logged as skipped.
      var addedTargetResults = new JetHashSet<CopyTasksResultWithTargetName>();
      foreach (var info in innerInfos)
      {
        // Copy messages whose target ID did not appear in this batch are dropped.
        if (!targetNameByTargetId.ContainsKey(info.TargetId))
          continue;
        var name = targetNameByTargetId[info.TargetId];
        // Throws ArgumentException when the parsed paths are not existing files; nothing here
        // catches it, so it ends the whole call.
        var parsedCopyTaskResult = ParseFromCopyTaskMessage(info.Message, realProjectFileName);
        if (parsedCopyTaskResult != null)
        {
          var copyTasksResultWithTargetName = new CopyTasksResultWithTargetName
            {
              CopyTasksResult = parsedCopyTaskResult,
              TargetName = name
            };
          var wasAdded = addedTargetResults.Add(copyTasksResultWithTargetName);
          myLogger.Verbose("{0} {1}", wasAdded ? "added" : "skipped", copyTasksResultWithTargetName);
        }
      }
      copyTaskResults.Results.AddRange(addedTargetResults);
      result.CopyTaskResults = copyTaskResults;
      return result;
    }

    private BugInfoTransmittingData GetBugFromEvent(BuildEventArgs args, IPath realProjectFileName)
    {
      // An empty project path yields no bug, whatever the event type.
      if (realProjectFileName.IsEmpty)
        return null;
      var warning = args as BuildWarningEventArgs;
      if (warning != null)
        return new BugInfoTransmittingData(BugTypeTransmittingData.Warning, warning.Message, realProjectFileName.FullPath, warning.File, warning.Subcategory,
                                           warning.LineNumber, warning.EndLineNumber, warning.ColumnNumber, warning.EndColumnNumber, warning.Code);
      var error = args as BuildErrorEventArgs;
      if (error != null)
        return new BugInfoTransmittingData(BugTypeTransmittingData.Error, error.Message, realProjectFileName.FullPath, error.File, error.Subcategory,
                                           error.LineNumber, error.EndLineNumber, error.ColumnNumber, error.EndColumnNumber, error.Code);
      var message = args as BuildMessageEventArgs;
      // Message and status events carry no file, location or code, so those fields get null or 0;
      // any other event type gives null.
      if (message != null)
        return new BugInfoTransmittingData(BugTypeTransmittingData.Message, message.Message, realProjectFileName.FullPath, null, null, 0, 0, 0, 0, null);
      var status = args as BuildStatusEventArgs;
      if (status != null)
        return new BugInfoTransmittingData(BugTypeTransmittingData.Status, status.Message, realProjectFileName.FullPath, null, null, 0, 0, 0, 0, null);
      return null;
    }

    public CopyTasksResult ParseFromCopyTaskMessage(string message, FileSystemPath projectFilePath)
    {
      myLogger.Verbose("try parse: {0}", message);

      // normalization quotes in message
      var quotes = new[]
        {
          '\u201C', '\u201D'
        };
      var replaceTo = '"';
      var currentMessage = message;
      foreach (var quote in quotes)
      {
        currentMessage = currentMessage.Replace(quote, replaceTo);
      }

      // Patterns are tried in list order and the first match decides: if its paths turn out empty
      // the method returns null without trying later patterns, and a message that matches none
      // also gives null.
      foreach (var pattern in ourPatterns)
      {
        var match = pattern.Match(currentMessage);
        if (match.Success)
        {
          var sourceGroup = match.Groups["source"].Value;
          var destinationGroup = match.Groups["destination"].Value;

          // The path groups accept zero characters, so a message such as Copying file from "" to
          // "b" matches with an empty source.
          if (string.IsNullOrEmpty(sourceGroup) || string.IsNullOrEmpty(destinationGroup))
          {
            myLogger.Error("can't parse message {0}", message);
            return null;
          }

          // Relative paths are resolved against the project's directory: with project
          // C:\p\a.csproj, bin\x.dll becomes C:\p\bin\x.dll.
          var sourceFileName = ToAbsoluteFileName(sourceGroup, projectFilePath);
          var destinationFileName = ToAbsoluteFileName(destinationGroup, projectFilePath);

          var sourceFilePath = FileSystemPath.Parse(sourceFileName);
          var destinationPath = FileSystemPath.Parse(destinationFileName);
          // Both paths must name existing files, not folders, at the moment of parsing; otherwise
          // the method throws instead of returning null.
          if (sourceFilePath == FileSystemPath.Empty || destinationPath == FileSystemPath.Empty
              || sourceFilePath.Exists != FileSystemPath.Existence.File || destinationPath.Exists != FileSystemPath.Existence.File)
          {
            var formatMessage = string.Format("Wrong data from task Copy. Source: {0}, Destination: {1}. Message: {2}", sourceFilePath, destinationPath, message);
            throw new ArgumentException(formatMessage);
          }

          var sourceFileTimestamp = sourceFilePath.FileModificationTimeUtc;
          var destinationFileTimestamp = destinationPath.FileModificationTimeUtc;

          return new CopyTasksResult(sourceFileName, destinationFileName, sourceFileTimestamp, destinationFileTimestamp);
        }
      }
      return null;
    }

    private static string ToAbsoluteFileName(string fileName, FileSystemPath projectPath)
    {
      // Absolute input comes back as its full path; anything else is combined with the directory
      // of the project file.
      var path = FileSystemPath.Parse(fileName);
      if (path.IsAbsolute)
        return path.FullPath;
      return projectPath.Directory.Combine(path).FullPath;
    }

    /// <summary>
    /// The path groups exclude the quote and | &lt; &gt; ? *, so a capture cannot run past its
    /// closing quote.
    /// </summary>
    private static readonly Regex ourDidNotCopyBecauseOfFileMatchPattern =
      new Regex(@"Did not copy from file ""(?<source>[^""|<>?*]*)"" to file ""(?<destination>[^""|<>?*]*)"" because the ""(?<paramName>[^""|<>?*]*)"" parameter was set to ""(?<paramValue>[^""|<>?*]*)"" in the project and the files' sizes and timestamps match.");

    private static readonly Regex ourHardLinkCommentPattern =
      new Regex("Creating hard link to copy \"(?<source>[^\"|<>?*]*)\" to \"(?<destination>[^\"|<>?*]*)\"");

    private static readonly Regex ourFileCommentPattern =
      new Regex("Copying file from \"(?<source>[^\"|<>?*]*)\" to \"(?<destination>[^\"|<>?*]*)\"");

    /// <summary>
    /// Matching order: the skipped copy whose sizes and timestamps match, then hard link creation,
    /// then a plain file copy.
    /// </summary>
    private static IEnumerable<Regex> ourPatterns = new List<Regex>
      {
        ourDidNotCopyBecauseOfFileMatchPattern, ourHardLinkCommentPattern, ourFileCommentPattern
      };
  }
}
