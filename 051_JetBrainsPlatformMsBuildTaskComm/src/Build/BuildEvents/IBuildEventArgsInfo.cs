/*
 * Interfaces exposing a build event's project instance id and, optionally, the underlying MSBuild
 * event.
 */
using Microsoft.Build.Framework;

namespace JetBrains.Platform.MsBuild.TaskCommon.Build.BuildEvents
{
  public interface IBuildEventArgsInfo
  {
    int ProjectInstanceId { get; }
  }

  public interface IBuildEventArgsInfoWithMsBuildEvent: IBuildEventArgsInfo
  {
    BuildEventArgs BuildEventArgs { get; }
  }
}
