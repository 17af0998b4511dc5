namespace JetBrains.dotCover.Workspace.Contract.DocumentsMarkup.PathMapping
{
  /// <summary>
  /// Takes the path mapping roots that an IPathMappingRootProvider supplies.
  /// </summary>
  public interface IPathMappingRootConsumer
  {
  }
}
