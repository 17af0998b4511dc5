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
}
