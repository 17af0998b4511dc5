namespace JetBrains.MsBuildRunner.Protocol.TransmittingData.ProjectModel
{
  /// <summary>
  /// Tells the processors of a project model request what to read: the item types and the targets
  /// whose outputs are assembly references.
  /// </summary>
  public interface IBuildRequestContext
  {
  }
}
