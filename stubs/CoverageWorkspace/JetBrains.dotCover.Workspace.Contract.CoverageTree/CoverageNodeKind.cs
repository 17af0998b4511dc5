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
    Member,
    /// <summary>The statements of a method that are its own, not its nested functions'.</summary>
    OwnCoverage,
    AnonymousMethod,
    Property,
    Event,
    /// <summary>The solution's projects and folders, where the tree follows the solution's structure.</summary>
    Project,
    SolutionFolder
  }
}
