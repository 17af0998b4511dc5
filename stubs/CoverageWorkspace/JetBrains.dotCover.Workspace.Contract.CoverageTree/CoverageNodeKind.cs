// Stand-in for the coverage workspace's kinds of the coverage tree's nodes.
namespace JetBrains.dotCover.Workspace.Contract.CoverageTree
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
