// Stand-in for DevExpress's arguments of a value posted to a tree list's cell (not served): the node, column and value.
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
  public class CellValueChangedEventArgs : System.EventArgs
  {
    public CellValueChangedEventArgs(TreeListNode node, TreeListColumn column, object value)
    {
      Node = node;
      Column = column;
      Value = value;
    }

    public TreeListNode Node { get; }

    public TreeListColumn Column { get; }

    public object Value { get; }
  }
}
