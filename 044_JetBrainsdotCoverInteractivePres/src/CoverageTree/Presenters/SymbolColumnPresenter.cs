using System;
using System.Collections;
using JetBrains.dotCover.Interactive.Core.CoverageTree.Model.Interface;
using JetBrains.dotCover.Workspace.Contract.CoverageTree;
using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface;

namespace JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters
{
  /// <summary>
  /// The coverage tree's column of the symbols: each node's kind, name, icon and coverage; it sorts by name.
  /// </summary>
  public class SymbolColumnPresenter : ICoverageTreeColumnPresenter
  {
    private readonly ICoverageNodeIconProvider myIconProvider;

    public SymbolColumnPresenter(ICoverageNodeIconProvider iconProvider)
    {
      myIconProvider = iconProvider;
    }

    public string Name => "Symbol";

    public string Caption => "Symbol";

    public object CreateCellData(CoverageNodeInfo nodeInfo, IEnumerable details)
    {
      return new SymbolCellData(nodeInfo.Kind.ToString(), nodeInfo.Name, string.Empty, myIconProvider.GetIcon(nodeInfo),
        nodeInfo.CoveragePercent, nodeInfo.CoveredStatements, nodeInfo.TotalStatements);
    }

    /// <summary>Both directions compare as ascending; the view turns the order round for descending.</summary>
    public IComparer AscendingComparer { get; } = new ByText();

    public IComparer DescendingComparer { get; } = new ByText();

    private sealed class ByText : IComparer
    {
      public int Compare(object x, object y) =>
        StringComparer.OrdinalIgnoreCase.Compare(((SymbolCellData) x).Text, ((SymbolCellData) y).Text);
    }
  }
}
