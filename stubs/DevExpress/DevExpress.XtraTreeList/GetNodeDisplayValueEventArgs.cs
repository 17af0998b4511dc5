// Stand-in for DevExpress's arguments of the value a tree list's cell shows (not served): the node and column, and the
// value the handler gives.
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList
{
  public class GetNodeDisplayValueEventArgs : System.EventArgs
  {
    public GetNodeDisplayValueEventArgs(TreeListNode node, TreeListColumn column, object value)
    {
      Node = node;
      Column = column;
      Value = value;
    }

    public TreeListNode Node { get; }

    public TreeListColumn Column { get; }

    public object Value { get; set; }
  }
}
