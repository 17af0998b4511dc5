// Stand-in for the coverage workspace's node of the coverage tree: what it stands for, its name, and its statements.

namespace JetBrains.dotCover.Workspace.Contract.CoverageTree
{
  /// <summary>
  /// A node of the coverage tree: what it stands for, its name, and the statements under it that ran.
  /// </summary>
  public class CoverageNodeInfo
  {
    public CoverageNodeInfo(CoverageNodeId id, CoverageNodeKind kind, string name, int coveredStatements, int totalStatements)
    {
      Id = id;
      Kind = kind;
      Name = name;
      CoveredStatements = coveredStatements;
      TotalStatements = totalStatements;
    }

    public CoverageNodeId Id { get; }
    public CoverageNodeKind Kind { get; }
    public string Name { get; }

    /// <summary>The name shown for the node: its own name, without its container's.</summary>
    public string ShortPresentableName => Name;
    public int CoveredStatements { get; }
    public int TotalStatements { get; }

    /// <summary>The share of the statements that ran, rounded down; 0 where there are none.</summary>
    public int CoveragePercent => TotalStatements == 0 ? 0 : CoveredStatements * 100 / TotalStatements;
  }
}
