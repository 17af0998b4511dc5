// Stand-in for DevExpress's arguments of the editor a tree list's cell takes (not served): the node and column, and the
// editor the handler gives (the column's own unless it gives another).
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
  public class GetCustomNodeCellEditEventArgs : System.EventArgs
  {
    public GetCustomNodeCellEditEventArgs(TreeListNode node, TreeListColumn column)
    {
      Node = node;
      Column = column;
      RepositoryItem = column.ColumnEdit;
    }

    public TreeListNode Node { get; }

    public TreeListColumn Column { get; }

    public RepositoryItem RepositoryItem { get; set; }
  }
}
