namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.Common
{
  /// <summary>
  /// What a project instance processor read from an evaluated project, sent back in a ProjectInstanceResult.
  /// </summary>
  public interface IProjectInstanceProcessingResult
  {
  }

  /// <summary>
  /// What a target output processor read from the targets' outputs, sent back in a TargetsBuildResult.
  /// </summary>
  public interface ITargetOutputProcessingResult
  {
  }

  /// <summary>
  /// What a build event processor made of one project's events, sent back in a BuildEventsResult.
  /// </summary>
  public interface IBuildEventProcessingResult
  {
  }
}
