// Stand-in for DevExpress's layout of a tree list's rows (not served): the rows of the nodes shown (those whose
// ancestors are all expanded), one under another from the top, a row height each, as wide as the control; the focused
// row in the selected look. A node not shown has no row.
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.ViewInfo
{
  public class RowsInfo
  {
    private readonly TreeList myTreeList;

    public RowsInfo(TreeList treeList)
    {
      myTreeList = treeList;
    }

    public RowInfo this[TreeListNode node]
    {
      get
      {
        var index = 0;
        return Find(myTreeList.Nodes, node, ref index) ? Row(node, index) : null;
      }
    }

    private RowInfo Row(TreeListNode node, int index)
    {
      var appearance = node == myTreeList.FocusedNode ? myTreeList.Appearance.SelectedRow : myTreeList.Appearance.Row;
      return new RowInfo(node, new System.Drawing.Rectangle(0, index * myTreeList.RowHeight, myTreeList.ClientSize.Width, myTreeList.RowHeight), appearance);
    }

    private static bool Find(TreeListNodes nodes, TreeListNode node, ref int index)
    {
      foreach (TreeListNode shown in nodes)
      {
        if (shown == node)
          return true;
        index++;
        if (shown.Expanded && Find(shown.Nodes, node, ref index))
          return true;
      }
      return false;
    }
  }
}
