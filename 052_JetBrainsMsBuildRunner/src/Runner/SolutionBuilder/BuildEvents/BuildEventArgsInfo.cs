/*
 * Serializable envelopes for build events. One wraps the full MSBuild event and reads the project
 * instance id from the event's context, and a subclass marks events meant for the user. Two flat
 * records carry only ids plus either copy-task message text or a target name.
 */
using System;
using JetBrains.MsBuildRunner.Runner.Common;

namespace JetBrains.MsBuildRunner.Runner.SolutionBuilder.BuildEvents
{
  [Serializable]
  public class BuildEventArgsInfoWithMsBuildEvent : IBuildEventArgsInfoWithMsBuildEvent
  {
    public Microsoft.Build.Framework.BuildEventArgs BuildEventArgs { get; set; }

    public override string ToString()
    {
      return string.Format($"{nameof(BuildEventArgs)}: {{0}}", BuildEventArgsToStringConverter.GetPresentableString(BuildEventArgs));
    }

    /// <summary>
    /// This is read through BuildEventArgs on every call, so a wrapper with no event or no event
    /// context throws NullReferenceException.
    /// </summary>
    public int ProjectInstanceId
    {
      get { return BuildEventArgs.BuildEventContext.ProjectInstanceId; }
    }
  }

  [Serializable]
  public class BuildEventArgsInfoForUser : BuildEventArgsInfoWithMsBuildEvent, IBuildEventArgsInfoForUser
  {
  }

  [Serializable]
  public class BuildEventArgsWithCopyTaskInfo : IBuildEventArgsInfo
  {
    public string Message { get; set; }
    public int TargetId { get; set; }
    public int ProjectInstanceId { get; set; }
  }

  [Serializable]
  public class BuildEventArgsWithTargetInfo : IBuildEventArgsInfo
  {
    public string TargetName { get; set; }
    public int TargetId { get; set; }
    public int ProjectInstanceId { get; set; }
  }
}
