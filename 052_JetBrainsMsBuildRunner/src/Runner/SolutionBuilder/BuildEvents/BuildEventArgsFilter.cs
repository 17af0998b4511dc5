/*
 * Decides which MSBuild events to forward, and in what form. For the user view, warnings and
 * errors always pass, status events pass only at the Low threshold, and message events pass unless
 * their converted importance is greater than the threshold; any other event yields null. For
 * internal calculation, only messages whose sender is named Copy and target-started events become
 * small records of ids plus text or a target name.
 */
using System;
using JetBrains.MsBuildRunner.Runner.Common;
using Microsoft.Build.Framework;
using MessageImportance = JetBrains.MsBuildRunner.Runner.Common.MessageImportance;

namespace JetBrains.MsBuildRunner.Runner.SolutionBuilder.BuildEvents
{
  internal class BuildEventArgsFilter
  {
    public static IBuildEventArgsInfo TryGetApplicableForUserArgsInfo(BuildEventArgs buildEvent,
      MessageImportance applicableImportance)
    {
      if (buildEvent is BuildWarningEventArgs || buildEvent is BuildErrorEventArgs)
        return new BuildEventArgsInfoForUser {BuildEventArgs = buildEvent};

      // Status events reach this check only after warnings and errors have been handled. They are
      // forwarded only when the threshold is Low.
      if (buildEvent is BuildStatusEventArgs)
      {
        if (applicableImportance != MessageImportance.Low)
          return null;

        return new BuildEventArgsInfoForUser {BuildEventArgs = buildEvent};
      }

      var messageEventArgs = buildEvent as BuildMessageEventArgs;
      if (messageEventArgs != null)
      {
        MessageImportance buildMessageEventArgsImportance =
          ConvertImportanceFromMsbuild(messageEventArgs.Importance);
        // This compares enum values, so the outcome depends on how the runner's MessageImportance
        // orders its members. A message is dropped when its converted value is greater than
        // applicableImportance.
        if (buildMessageEventArgsImportance > applicableImportance)
          return null;

        return new BuildEventArgsInfoForUser {BuildEventArgs = buildEvent};
      }

      return null;
    }

    public static IBuildEventArgsInfo TryGetApplicableForInternalCalculationArgsInfo(BuildEventArgs buildEvent)
    {
      {
        var message = buildEvent as BuildMessageEventArgs;
        if (message != null)
        {
          // Only messages whose sender name is exactly Copy are kept. A message from any other
          // sender returns null right away.
          bool isOutputToSkip = message.SenderName == "Copy";
          if (isOutputToSkip)
            return new BuildEventArgsWithCopyTaskInfo
            {
              Message = message.Message,
              TargetId = message.BuildEventContext.TargetId,
              ProjectInstanceId = message.BuildEventContext.ProjectInstanceId
            };
          return null;
        }
      }
      {
        // A target-started event becomes a record of its target id, target name and project
        // instance id; every other event yields null.
        var message = buildEvent as TargetStartedEventArgs;
        if (message != null)
          return new BuildEventArgsWithTargetInfo
          {
            TargetId = message.BuildEventContext.TargetId,
            TargetName = message.TargetName,
            ProjectInstanceId = message.BuildEventContext.ProjectInstanceId
          };

        return null;
      }
    }

    private static MessageImportance ConvertImportanceFromMsbuild(Microsoft.Build.Framework.MessageImportance importance)
    {
      switch (importance)
      {
        case Microsoft.Build.Framework.MessageImportance.High:
          return MessageImportance.High;

        case Microsoft.Build.Framework.MessageImportance.Normal:
          return MessageImportance.Normal;

        case Microsoft.Build.Framework.MessageImportance.Low:
          return MessageImportance.Low;

        default:
          // An importance other than High, Normal or Low throws instead of being filtered out.
          throw new ArgumentOutOfRangeException(nameof(importance), importance, "Unexpected value.");
      }
    }
  }
}
