using Microsoft.Build.Framework;

namespace JetBrains.MsBuildRunner.Runner.SolutionBuilder.BuildEvents
{
  /// <summary>
  /// ProjectInstanceId groups events by the project that raised them.
  /// </summary>
  public interface IBuildEventArgsInfo
  {
    int ProjectInstanceId { get; }
  }

  public interface IBuildEventArgsInfoWithMsBuildEvent : IBuildEventArgsInfo
  {
    BuildEventArgs BuildEventArgs { get; }
  }

  /// <summary>
  /// An event shown to the user: a warning, an error, a status or a message of the applicable importance.
  /// </summary>
  public interface IBuildEventArgsInfoForUser : IBuildEventArgsInfoWithMsBuildEvent
  {
  }
}
