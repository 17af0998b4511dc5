using System.Collections.Generic;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;

namespace JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface
{
  /// <summary>
  /// The value of a coverage tree's node: the coverage node's id, and the data of its cell in each column, by the column's
  /// name.
  /// </summary>
  public class CoverageTreeModelNodeData
  {
    public CoverageTreeModelNodeData(CoverageNodeId id, IDictionary<string, object> cellsData)
    {
      Id = id;
      CellsData = cellsData;
    }

    public CoverageNodeId Id { get; }

    public IDictionary<string, object> CellsData { get; }
  }
}
