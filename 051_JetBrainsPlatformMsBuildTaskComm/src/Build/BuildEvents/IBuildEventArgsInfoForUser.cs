namespace JetBrains.Platform.MsBuild.TaskCommon.Build.BuildEvents
{
  /// <summary>
  /// An event the user is to see; it is sent to the IDE as it happens.
  /// </summary>
  public interface IBuildEventArgsInfoForUser : IBuildEventArgsInfoWithMsBuildEvent
  {
  }

  /// <summary>
  /// A warning or error: also kept with the events of its project.
  /// </summary>
  public interface IBuildEventArgsInfoImportantForUser : IBuildEventArgsInfoForUser
  {
  }

  /// <summary>
  /// A message: only sent as it happens.
  /// </summary>
  public interface IBuildEventArgsInfoMessageForUser : IBuildEventArgsInfoForUser
  {
  }
}
