namespace JetBrains.dotCover.Interactive.Core.CoverageTree.Model.Interface
{
  /// <summary>
  /// What a node of the coverage tree stands for.
  /// </summary>
  public enum CoverageNodeKind
  {
    Assembly,
    Namespace,
    Type,
    Member
  }
}
