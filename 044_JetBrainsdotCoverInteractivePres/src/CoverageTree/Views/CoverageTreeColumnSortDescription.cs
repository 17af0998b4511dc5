/*
 * Orders coverage tree rows by a single column. It reads each node's cell value under the column
 * presenter's name and compares the two values with that presenter's comparer for the tree view's
 * current sort direction.
 */
using System;
using JetBrains.Application.UI.Controls.TreeGrid;
using JetBrains.Application.UI.TreeModels;
using JetBrains.dotCover.Interactive.Presentation.CoverageTree.Presenters.Interface;

namespace JetBrains.dotCover.Interactive.Presentation.CoverageTree.Views
{
  internal class CoverageTreeColumnSortDescription : ISortDescription
  {
    private readonly CoverageTreeView myTreeView;
    private readonly ICoverageTreeColumnPresenter myColumnPresenter;

    public CoverageTreeColumnSortDescription(
      CoverageTreeView              treeView,
      ICoverageTreeColumnPresenter  columnPresenter)
    {
      myTreeView        = treeView;
      myColumnPresenter = columnPresenter;
    }

    #region ISortDescription Members

    /// <summary>
    /// Throws if the presenter lacks either comparer. Both nodes must be TreeModelNodes whose
    /// DataValue is CoverageTreeModelNodeData, or the casts fail. The direction picks which
    /// comparer to use, and the result is negated when the direction is not ascending.
    /// </summary>
    public int Compare(object x, object y)
    {
      if (myColumnPresenter.AscendingComparer == null ||
          myColumnPresenter.DescendingComparer == null)
      {
        throw new ApplicationException(string.Format("Column {0} doesn't support sorting", myColumnPresenter.Name));
      }

      var itemX   = (CoverageTreeModelNodeData)((TreeModelNode)x).DataValue;
      var itemY   = (CoverageTreeModelNodeData)((TreeModelNode)y).DataValue;
      var item    = myTreeView.SortDirection == System.ComponentModel.ListSortDirection.Ascending
                    ? myColumnPresenter.AscendingComparer
                    : myColumnPresenter.DescendingComparer;
      var compare = item.Compare(itemX.CellsData[myColumnPresenter.Name], itemY.CellsData[myColumnPresenter.Name]);

      return myTreeView.SortDirection == System.ComponentModel.ListSortDirection.Ascending
               ? compare
               : -compare;
    }

    #endregion
  }
}
